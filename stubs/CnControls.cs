// Stand-in for the CnControls on-screen input package: only CnInputManager.GetButtonDown, written from its
// caller. A virtual button is down for one frame when its on-screen button is pressed (the host hands the
// press to Input.PressButton) or its keyboard key goes down.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        // The keyboard key that stands for each on-screen button.
        public static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> { ["hand"] = KeyCode.E };

        public static bool GetButtonDown(string name) =>
            Input.GetButtonDown(name) || (keys.TryGetValue(name, out var key) && Input.GetKeyDown(key));
    }
}
