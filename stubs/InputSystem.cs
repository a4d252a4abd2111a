// Stand-in for Unity's Input System: keys and a mouse that the host sets. A key that goes down is
// wasPressedThisFrame during the next frame only; a tap lets it go again after that frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem {
    public class ButtonControl {
        static readonly List<ButtonControl> All = new();
        bool down, tap;

        public ButtonControl() => All.Add(this);

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }

        public void Press(bool tapOnly) {
            isPressed = down = true;
            tap = tapOnly;
        }

        public void Release() => isPressed = tap = false;

        internal static void BeginFrame() {
            foreach (var button in All) {
                button.wasPressedThisFrame = button.down;
                button.down = false;
            }
        }

        internal static void EndFrame() {
            foreach (var button in All) {
                if (button.tap && button.wasPressedThisFrame) button.Release();
                button.wasPressedThisFrame = false;
            }
        }
    }

    public class Vector2Control {
        public Vector2 value;
    }

    public class Keyboard {
        public static Keyboard current { get; } = new();
        public readonly ButtonControl aKey = new(), dKey = new(), wKey = new(), spaceKey = new(), escapeKey = new(), rKey = new(), f5Key = new();
    }

    public class Mouse {
        public static Mouse current { get; } = new();
        public readonly Vector2Control position = new();
        public readonly ButtonControl leftButton = new();
    }
}
