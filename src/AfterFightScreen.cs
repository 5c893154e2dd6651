/*
 * Shows the end-of-fight screen. When a player dies on a valid floor, OnPlayerDeath builds a
 * winner line and a continue prompt and records both players' colors from ColorManager. OnGUI
 * draws them, along with a blood splash tinted in the loser's color, only while Mechanics reports
 * GameState.FightOver. OnLevelChange clears both strings, so nothing is drawn after the level
 * moves on until the next death.
 */
using UnityEngine;

public class AfterFightScreen : MonoBehaviour {

	public Font GUIfont;
	public int Player_Won_Font_Size = 90;
	public int Press_Button_Font_Size = 70;

	public Texture blood;
	public float bloodScale = 2;
	public float bloodAlpha = 1;

	private string guiMessage;
	private string guiExtra;

	Color winnerColor;
	Color loserColor;

	Mechanics mechanics;

	/// <summary>
	/// Caches the Mechanics on this same GameObject; OnGUI reads its gameState on every call.
	/// </summary>
	void Start ()
	{
		mechanics = GetComponent<Mechanics>();
	}

	void OnGUI () {

		GameState gameState = mechanics.gameState;

		if (gameState == GameState.FightOver) {

			if (GUIfont) {
				GUI.skin.font = GUIfont;
			}

			if (guiMessage != null && gameState == GameState.FightOver) {

				// This is the skin's own label style, so the size, alignment and rich-text
				// settings stay on it for later labels drawn with this skin.
				GUIStyle mainLabelStyle = GUI.skin.GetStyle("label");

				if (blood) {
					
					// Centers the texture scaled by bloodScale; e.g. a 128x64 texture at scale 2
					// on a 1920x1080 screen gives x 832, y 476 and size 256x128.
					Rect r = new Rect(Screen.width / 2f - blood.width * bloodScale / 2, Screen.height / 2f - blood.height * bloodScale / 2, blood.width * bloodScale, blood.height * bloodScale);

					Color oldGUIColor = GUI.color;
					// RGB comes from the loser's color and only alpha from bloodAlpha; the
					// previous GUI.color is put back right after drawing.
					GUI.color = new Color(loserColor.r, loserColor.g, loserColor.b, bloodAlpha);

					GUI.DrawTexture(r, blood);

					GUI.color = oldGUIColor;
				}

				int messageTop = -50;

				mainLabelStyle.alignment = TextAnchor.MiddleCenter;
				mainLabelStyle.fontSize = Player_Won_Font_Size;
				mainLabelStyle.richText = true;

				Color oldContentColor = GUI.contentColor;
				GUI.contentColor = winnerColor;

				// The rect runs from 50 px above the top to the bottom, so middle-centered text
				// lands 25 px above screen center. The prompt's rect starts at +50 and lands 25 px
				// below center, which keeps the two lines apart.
				Rect messageRect = new Rect(0, messageTop, Screen.width, Screen.height-messageTop);
				GUI.Label(messageRect, guiMessage);

				GUI.contentColor = oldContentColor;
			}

			//flash "press start button or space to continue"
			if (guiExtra != null && gameState != GameState.FightToFightOver)
			{
				int promptTop = 50;

				GUIStyle mainLabelStyle = GUI.skin.GetStyle("label");

				mainLabelStyle.alignment = TextAnchor.MiddleCenter;
				mainLabelStyle.fontSize = Press_Button_Font_Size;
				mainLabelStyle.richText = false;

				Rect promptRect = new Rect(0, promptTop, Screen.width, Screen.height-promptTop);
				GUI.Label(promptRect, guiExtra);
			}
		}

	}

	private string hexColor(Color color)
	{
		int r = (int) (color.r * 255f);
		int g = (int) (color.g * 255f);
		int b = (int) (color.b * 255f);
		int a = (int) (color.a * 255f);

		return "#" + string.Format("{0:X}", r) + string.Format("{0:X}", g) + string.Format("{0:X}", b) + string.Format("{0:X}", a);
	}

	void OnPlayerDeath(GameObject deadPlayer)
	{
		Mechanics mechanics = GameObject.Find ("_GM").GetComponent<Mechanics> ();

		// Messages are set only when the current floor index is neither -1 nor equal to
		// floors.Length.
		if (mechanics.currentFloorIdx != -1 && mechanics.currentFloorIdx != mechanics.floors.Length) {
			guiMessage = "{0} player has won!";

			ColorManager cm = GetComponent<ColorManager>();

			string winnerSide;

			// The winner is the opposite of the dead player: if "P1" died, the right side wins
			// with p2Color, and any other name gives the left side and p1Color.
			if (deadPlayer.name == "P1") {
				winnerSide = "Right";
				winnerColor = cm.p2Color;
				loserColor = cm.p1Color;
			}
			else {
				winnerSide = "Left";
				winnerColor = cm.p1Color;
				loserColor = cm.p2Color;
			}

			guiMessage = string.Format(guiMessage, winnerSide);


			guiExtra = "Press start button or space to continue…";
		}
	}

	void OnLevelChange() {
		guiMessage = null;
		guiExtra = null;
	}
}
