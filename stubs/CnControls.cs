// Stand-in for the CnControls on-screen input package: only CnInputManager.GetButtonDown, written from its
// caller. A virtual button is down for one frame when the host presses its on-screen button or its key.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        // The keyboard key that stands for each on-screen button.
        public static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> { ["hand"] = KeyCode.E };
        static readonly HashSet<string> pressed = new HashSet<string>();
        static int pressedFrame;

        public static bool GetButtonDown(string name) =>
            (pressedFrame == Engine.frameCount && pressed.Contains(name)) || (keys.TryGetValue(name, out var key) && Input.GetKeyDown(key));

        // The host's side: the on-screen button goes down for the next frame.
        public static void Press(string name)
        {
            if (pressedFrame != Engine.frameCount)
                pressed.Clear();
            pressedFrame = Engine.frameCount;
            pressed.Add(name);
        }
    }
}
