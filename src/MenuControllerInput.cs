/*
 * Moves the highlight among registered buttons with the InControl left stick. ButtonControler
 * children add and remove themselves through OnEnableButton and OnDisableButton. The highlight
 * itself lives in each button's active flag, which buttonIdx reads and writes.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class MenuControllerInput : MonoBehaviour
{
	private Timeout buttonTimeout;

	public List<ButtonControler> buttons = new List<ButtonControler> ();
	public float controllerNextButtonTime = 0.2f;

	public int buttonIdx {
		get {
			// Returns the index of the first active button, or -1 when none is active.
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons [i].isActive ()) {
					return i;
				}
			}
			return -1;
		}
		set {
			foreach (ButtonControler bc in buttons) {
				bc.deactivate ();
			}
			if (value != -1) {
				buttons [value].activate ();
			}
		}
	}
	public ButtonControler activeButton {
		get {
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons [i].isActive ()) {
					return buttons [i];
				}
			}
			return null;
		}
	}

	// Use this for initialization
	void Start ()
	{
		buttonIdx = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		if (buttons.Count > 0) {
			float verticalInput = InControl.InputManager.ActiveDevice.LeftStick.Y;
			if (verticalInput != 0) {
				int newIdx = buttonIdx;

				// With nothing highlighted, the last button is the fallback.
				if (newIdx == -1) {
					newIdx = buttons.Count() - 1;
				}

				buttonTimeout.Update ();
				// A step happens on a fresh push, then again every controllerNextButtonTime
				// seconds while the stick stays off center.
				if (buttonTimeout.IsInactive () || buttonTimeout.TimedOutNow ()) {
					buttonTimeout.Start (controllerNextButtonTime);
					// joystick up or down pushed
					if (verticalInput < 0) {
						Debug.Log ("up");
						// Negative Y lowers the index and wraps: with four buttons, 0 goes to 3,
						// and -1 gives -2, which also wraps to 3. Positive Y from -1 gives 0.
						newIdx = buttonIdx - 1;
						if (newIdx < 0) {
							newIdx = buttons.Count () - 1;
						}
					} else {
						Debug.Log ("down");
						newIdx = buttonIdx + 1;
						if (newIdx >= buttons.Count ()) {
							newIdx = 0;
						}
					}
				}

				if (newIdx != buttonIdx) {
					if (buttonIdx != -1) {
						buttons [buttonIdx].deactivate ();
					}
					if (newIdx != -1) {
						buttons [newIdx].activate ();
					}
					buttonIdx = newIdx;
				}
			} else {
				// Releasing the stick stops the timeout, so the next push steps at once.
				buttonTimeout.Abort ();
			}
		}
	}

	
	void OnEnableButton(ButtonControler button)
	{
		buttons.Add (button);
	}

	void OnDisableButton(ButtonControler button)
	{
		buttons.Remove (button);
	}
}
