/*
 * A menu button that shows its highlight by swapping between two Resources sprites and two text
 * colors. When clicked, or when InControl's Action1 is pressed while it is highlighted, it runs an
 * action chosen by its name string. It registers with its parents by sending OnEnableButton and
 * OnDisableButton up the hierarchy, which MenuControllerInput collects for joystick navigation.
 */
using UnityEngine;

public class ButtonControler : MonoBehaviour {

	private SpriteRenderer myRenderer;
	private TextMesh text;

	public string name;

	private Color activeColor;
	private Color inactiveColor;

	private bool active = false;

	// Use this for initialization
	void Start () {
		 // Color32 converts to Color with each channel divided by 255, so both colors are opaque,
		 // and the inactive one is the darker of the two.
		 inactiveColor = new Color32(113,96,77,255);
		 activeColor = new Color32(246,236,226,255);
		inactiveColor.a = 1.0f;
		activeColor.a = 1.0f;
		myRenderer = gameObject.GetComponent<SpriteRenderer>();
		// GetComponentInChildren also checks this GameObject, so a TextMesh added directly to the
		// button, as MenuControler does, is found.
		text =	gameObject.GetComponentInChildren<TextMesh>();
		text.text = name;
		text.color = inactiveColor;
	}
	
	// Update is called once per frame
	void Update () {

		// Mirrors actionPerformed so pad and mouse give the same outcome: four names are
		// special-cased, and any other name is loaded as a scene.
		if(isActive() && InControl.InputManager.ActiveDevice.Action1.WasPressed){
			if(name == "Quit"){
				Application.Quit();
			}else if(name == "Back to Menu"){
				Application.LoadLevel("Menu");
			}else if(name == "Play Again"){
				Application.LoadLevel("Play");
			}else if(name == "Resume Game"){
				// The message goes to this object and its ancestors; DontRequireReceiver keeps it
				// silent when none of them handles togglePaused.
				gameObject.SendMessageUpwards("togglePaused", SendMessageOptions.DontRequireReceiver);
			}else {
				Application.LoadLevel(name);
			}
		}
	}

	public void changeTextTo(string newString){
		this.text.text = newString;
	}

	void OnMouseEnter(){
		// Clearing every ButtonControler first keeps at most one highlighted after the mouse
		// enters.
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
		// The sprite is loaded from Resources on each activate; "menu_banner2" is the highlighted
		// look and "menu_banner1" the plain one.
		myRenderer.sprite = Resources.Load("menu_banner2", typeof(Sprite)) as Sprite;

		text.color = activeColor;
		gameObject.GetComponent<AudioSource>().Play();
		active = true;
	}

	public void deactivate(){
		myRenderer.sprite = Resources.Load("menu_banner1", typeof(Sprite)) as Sprite;
		text.color = inactiveColor;
		active = false;
	}
	
	public bool isActive()
	{
		return active;
	}


	void OnEnable()
	{
		SendMessageUpwards("OnEnableButton", this, SendMessageOptions.DontRequireReceiver);
	}

	public void addButton(){
		SendMessageUpwards("OnEnableButton", this, SendMessageOptions.DontRequireReceiver);
	}

	
	/// <summary>
	/// Removes the button from its parent's list and drops the highlight, so a re-enabled button
	/// starts plain.
	/// </summary>
	void OnDisable()
	{
		SendMessageUpwards("OnDisableButton", this, SendMessageOptions.DontRequireReceiver);
		deactivate();
	}
}
