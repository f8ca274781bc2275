// Stand-in for UnityEngine.Time (engine stand-in; no Unity here): game time advanced by the
// player loop, a fixed 1/60 s a frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        static float frameDelta;

        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameTime;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            frameDelta = frame * scale;
            time += frameDelta;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            // realtimeSinceStartup moves only by the frame length passed in, so it stays in step
            // with unscaledTime; in Unity it follows the real clock.
            realtimeSinceStartup += frame;
        }

        internal static void Reset()
        {
            scale = 1f;
            frameDelta = 0f;
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            fixedDeltaTime = PlayerLoop.FrameTime;
        }
    }
}
