/*
 * A credits button that shows its highlight by swapping between the "credits1" and "credits2"
 * sprites from Resources. When clicked, or when Action1 is pressed while highlighted, it runs the
 * same name-based action as ButtonControler: quit, load Menu or Play, send togglePaused upward, or
 * load the scene named by the field. It sends no OnEnableButton message, so button lists built
 * from that message do not include it.
 */
using UnityEngine;

public class CreditController : MonoBehaviour {

	private SpriteRenderer myRenderer;

	public string name;

	private Color activeColor;
	private Color inactiveColor;
	
	private bool active = false;
	
	// Use this for initialization
	void Start () {
		inactiveColor = new Color32(113,96,77,255);
		activeColor = new Color32(246,236,226,255);
		inactiveColor.a = 1.0f;
		activeColor.a = 1.0f;
		myRenderer = gameObject.GetComponent<SpriteRenderer>();
		
	}
	
	// Update is called once per frame
	void Update () {
		// WasPressed holds only on the frame the button went down, so holding it fires the action
		// once.
		if(isActive() && InControl.InputManager.ActiveDevice.Action1.WasPressed){
			if(name == "Quit"){
				Application.Quit();
			}else if(name == "Back to Menu"){
				Application.LoadLevel("Menu");
			}else if(name == "Play Again"){
				Application.LoadLevel("Play");
			}else if(name == "Resume Game"){
				gameObject.SendMessageUpwards("togglePaused", SendMessageOptions.DontRequireReceiver);
			}else {
				Application.LoadLevel(name);
			}
		}
	}
	
	public void changeTextTo(string newString){
	}
	
	void OnMouseEnter(){
		// Clears the highlight of every ButtonControler before highlighting this one; other
		// CreditController instances are not cleared.
		foreach(ButtonControler bc in FindObjectsOfType<ButtonControler>()){
			bc.deactivate();
		}
		activate();
	}
	
	void OnMouseExit(){
		deactivate();
	}
	
	void OnMouseUp(){
		actionPerformed();
	}
	
	
	public void actionPerformed(){
		if(name == "Quit"){
			Application.Quit();
		}else if(name == "Back to Menu"){
			Application.LoadLevel("Menu");
		}else if(name == "Play Again"){
			Application.LoadLevel("Play");
		}else if(name == "Resume Game"){
			gameObject.SendMessageUpwards("togglePaused", SendMessageOptions.DontRequireReceiver);
		}else {
			Application.LoadLevel(name);
		}
	}
	
	
	public void activate(){
		myRenderer.sprite = Resources.Load("credits2", typeof(Sprite)) as Sprite;
		
		// Needs an AudioSource on this GameObject, which plays on every highlight.
		gameObject.GetComponent<AudioSource>().Play();
		active = true;
	}
	
	public void deactivate(){
		myRenderer.sprite = Resources.Load("credits1", typeof(Sprite)) as Sprite;
		active = false;
	}
	
	public bool isActive()
	{
		return active;
	}
}
