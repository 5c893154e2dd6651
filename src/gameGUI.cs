/*
 * Drives the in-game overlay from Mechanics.gameState. During LevelTransition it marks the current
 * floor in the arena HUD and moves the arrow over it; during Fight it handles pausing.
 * OnLevelChange and OnLevelStart show and hide the arena HUD camera, and togglePaused can also
 * arrive from the Resume Game button.
 */
using UnityEngine;


public class gameGUI : MonoBehaviour {
	
	public Font GUIfont;
	
	GameObject cam;
	
	bool paused;
	bool changingArena;
	
	GameObject gM;
	Mechanics mechanics;
	GameObject currentFloor;

	GameObject arrowHUD;
	GameObject arenaHUDCamera;

	bool hudActive;

	void Start () {
		arenaHUDCamera = GameObject.Find("ArenaHUDCam");
		gM = GameObject.Find("_GM");
		arrowHUD = GameObject.Find("arrows");
		mechanics = gM.GetComponent<Mechanics>();
		currentFloor = mechanics.currentFloor;
		
		paused = false;

		cam = GameObject.Find("_GUI_Camera");
		cam.SetActive(true);

		hudActive = false;
		arenaHUDCamera.SetActive(false);
		
	}

	void togglePaused() {
		paused = !paused;
	}
	
	void OnLevelChange() {
		hudActive = true;
		arenaHUDCamera.SetActive(true);
	}

	void OnLevelStart() {
		hudActive = false;
		arenaHUDCamera.SetActive(false);
	}

	void Update()
	{
		
		if (mechanics.gameState == GameState.LevelTransition) {
			if(hudActive) {
				arrowHUD.transform.position = new Vector3 (mechanics.currentFloor.transform.position.x, arrowHUD.transform.position.y, arrowHUD.transform.position.z);
			}

			// Index 0 is ArenaHUD's own transform, so floor index n maps to element n + 1; e.g.
			// index 2 maps to element 3.
			Transform[] hudArenaTransforms = this.transform.Find ("ArenaHUD").GetComponentsInChildren<Transform> ();

			// Greys elements 1 to 7 at half alpha before the current one is turned red.
			for (int i = 1; i < 8; i++) {
				hudArenaTransforms [i].gameObject.renderer.material.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);

			}

			hudArenaTransforms [mechanics.currentFloorIdx + 1].gameObject.renderer.material.color = new Color (0.8f, 0.2f, 0.2f, 1.0f);
		}
		
		if (mechanics.gameState == GameState.Fight) {
			
			if(Input.GetKeyDown("escape") || InControl.InputManager.ActiveDevice.MenuWasPressed) {
				togglePaused();
			}
			
			if(paused)
			{
				// A near-zero timeScale almost freezes gameplay, and the GUI camera shows only
				// while paused; timeScale is changed only while the state is Fight.
				Time.timeScale = 0.001f;
				cam.SetActive(true);
			}
			else
			{
				Time.timeScale = 1;
				cam.SetActive(false);
			}
		}
		
	}
}
