// Stand-in for UnityEngine.Input, Touch and TouchPhase (engine stand-in; no Unity here): keys as the player presses them (`key` command), and one finger's touch as the player drags it (`drag` command).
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

        // The finger's touch by frame: Began, Moved, ..., Ended.
        static readonly Dictionary<int, Touch> fingerByFrame = new Dictionary<int, Touch>();

        // ---- fed by the player and tests ----

        // Presses the key for one frame, the next: GetKeyDown and GetKey then, GetKeyUp the frame after.
        public static void PressKey(KeyCode key)
        {
            int next = Time.frameCount + 1;
            keys[key] = new KeyState { down = next, up = next + 1 };
        }

        // Touches at `from` on the next frame, moves in a straight line to `to` over `frames` frames, and lifts there the frame after.
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            int next = Time.frameCount + 1;
            fingerByFrame.Clear();
            fingerByFrame[next] = new Touch { position = from, phase = TouchPhase.Began };
            for (int i = 1; i <= frames; i++)
            {
                fingerByFrame[next + i] = new Touch { position = Vector2.Lerp(from, to, (float)i / frames), phase = TouchPhase.Moved };
            }
            fingerByFrame[next + frames + 1] = new Touch { position = to, phase = TouchPhase.Ended };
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

        // No mouse is fed here (the player is a phone's).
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
            get
            {
                Touch touch;
                return fingerByFrame.TryGetValue(Time.frameCount, out touch) ? new[] { touch } : new Touch[0];
            }
        }
    }
}
