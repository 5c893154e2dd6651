// Stand-in for the InControl gamepad library: one gamepad whose values the host sets each frame,
// with only the members that the game reads. Not InControl's code.
namespace InControl
{
    public static class InputManager
    {
        public static InputDevice ActiveDevice = new InputDevice();
    }

    public class InputDevice
    {
        public TwoAxisInputControl LeftStick = new TwoAxisInputControl();
        public InputControl Action1 = new InputControl();
        public bool MenuWasPressed;
    }

    public class TwoAxisInputControl
    {
        public float Y;
    }

    public class InputControl
    {
        public bool WasPressed;
    }
}
