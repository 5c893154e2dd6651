/*
 * Draws a full-screen IMGUI window titled with the loaded scene name. It holds four 100x20
 * buttons, centered horizontally, that load Play, Options or Credits, or quit.
 */
using UnityEngine;



public class menuGUI : MonoBehaviour {
	
	public GUISkin customSkin;
	
	private Rect windowRect = new Rect(0,0,Screen.width,Screen.height); 

	
	void Start () {
		
	}
	
	void Update()
	{
		
	}
	
	void OnGUI () {
		GUI.skin = customSkin;
		
		// GUI.Window returns the rect for the next frame, so a dragged window keeps its place.
		windowRect = GUI.Window(0, windowRect, DoMyWindow, Application.loadedLevelName);
	}
	
	// Make the contents of the window
	void DoMyWindow (int windowID) {
		
		// Buttons sit 20 px apart starting 50 px above center, at offsets -50, -30, -10 and +10.
		if(GUI.Button(new Rect(windowRect.width/2-50, windowRect.height/2-50,100,20), "Play"))
			Application.LoadLevel("Play");

		if(GUI.Button(new Rect(windowRect.width/2-50, windowRect.height/2-30,100,20), "Options"))
			Application.LoadLevel("Options");

		if(GUI.Button(new Rect(windowRect.width/2-50, windowRect.height/2-10,100,20), "Credits"))
			Application.LoadLevel("Credits");

		if(GUI.Button(new Rect(windowRect.width/2-50, windowRect.height/2+10,100,20), "Quit"))
			Application.Quit();
	}
	
}
