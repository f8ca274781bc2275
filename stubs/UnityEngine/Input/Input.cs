// Stand-in for UnityEngine.Input, Touch and TouchPhase (engine stand-in; no Unity here): keys as the player presses them (`key` command); no pointer or touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // A change fed to Input is seen from the next frame on (Unity samples input as a frame starts), told by Time.frameCount.
    public static class Input
    {
        // A key is down from frame `down` until frame `up` (the frame that sees it released).
        struct KeyState
        {
            public int down;
            public int up;
        }

        static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();

        // ---- fed by the player and tests ----

        // Presses the key for one frame, the next: GetKeyDown and GetKey then, GetKeyUp the frame after.
        public static void PressKey(KeyCode key)
        {
            int next = Time.frameCount + 1;
            keys[key] = new KeyState { down = next, up = next + 1 };
        }

        // ---- read by the game ----

        public static bool GetKey(KeyCode key)
        {
            KeyState state;
            int now = Time.frameCount;
            return keys.TryGetValue(key, out state) && state.down <= now && now < state.up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            KeyState state;
            return keys.TryGetValue(key, out state) && state.down == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            KeyState state;
            return keys.TryGetValue(key, out state) && state.up == Time.frameCount;
        }

        // No pointer or touch is fed here.
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }
    }
}
