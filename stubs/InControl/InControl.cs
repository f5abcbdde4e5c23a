// Stand-in for InControl: the active device is the keyboard of the stand-in Input.
// Action1 (next plane) = Space, Action2 (previous plane) = Backspace; a control is true while its key is held.
using UnityEngine;

namespace InControl {
    public class InputControl {
        readonly KeyCode key;
        public InputControl (KeyCode key) { this.key = key; }
        public static implicit operator bool (InputControl c) { return Input.GetKey(c.key); }
    }

    public class InputDevice {
        public readonly InputControl Action1 = new InputControl(KeyCode.Space);
        public readonly InputControl Action2 = new InputControl(KeyCode.Backspace);
    }

    public static class InputManager {
        public static readonly InputDevice ActiveDevice = new InputDevice();
    }
}
