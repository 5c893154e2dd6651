/*
 * Builds the main menu at start. It computes evenly spaced heights, then creates one child
 * GameObject per label with a sprite renderer, a text mesh, an audio source and a ButtonControler
 * named after the label. Finally it asks every ButtonControler in the scene to register with its
 * parents.
 */
using UnityEngine;

public class MenuControler : MonoBehaviour {

	public float buttonDistance;
	public float buttonStart;

    float[] buttonPositions;
    string[] buttonText;

	ButtonControler[] buttons;

	// Use this for initialization
	void Start () {
        buttonPositions = new float[4];
        buttonText = new string[buttonPositions.Length];

        // These assignments override whatever the inspector set.
        buttonDistance = 1.35f;
        buttonStart = 1.35f;

        buttonText[0] = "Play";
        buttonText[1] = "Options";
        buttonText[2] = "Credits";
        buttonText[3] = "Quit";

        fillButtonPositions();
        createButtons();




		buttons = FindObjectsOfType<ButtonControler>();
		
		foreach(ButtonControler bc in buttons){
			bc.addButton();
		}


	}
	
	// Update is called once per frame
	void Update () {
	}

    void createButtons()
    {
        for (int i = 0; i < buttonText.Length; i++)
        {
            GameObject button = new GameObject(buttonText[i]);
            button.transform.parent = transform;
            button.transform.position = new Vector3(transform.position.x, buttonPositions[i], transform.position.z);
            button.AddComponent<SpriteRenderer>();
            button.AddComponent<TextMesh>();
            button.AddComponent<AudioSource>();
            // The ButtonControler name field sets both label and action: "Play", "Options" and
            // "Credits" load scenes of those names, and "Quit" quits.
            button.AddComponent<ButtonControler>().name = buttonText[i];
        }
    }

    void fillButtonPositions()
	{
		// Heights step down from buttonStart; with 1.35 for both values, the four buttons sit at
		// 1.35, 0, -1.35 and -2.7.
		float acc = buttonStart;
		
		for (int i = 0; i < buttonPositions.Length; i++)
		{
			buttonPositions[i] = acc;
			acc -= buttonDistance;
		}
	}
}
