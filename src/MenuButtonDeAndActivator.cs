using UnityEngine;


/// <summary>
/// Re-announces every button at start so receivers present then also get the list.
/// </summary>
public class MenuButtonDeAndActivator : MonoBehaviour {

	ButtonControler[] buttons;

	// Use this for initialization
	void Start () {
		buttons = FindObjectsOfType<ButtonControler>();
		
		foreach(ButtonControler bc in buttons){
			bc.addButton();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
