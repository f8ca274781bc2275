using UnityEngine;
using Xunit;

// The engine's loop and the game's statics are shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssemblyCSharp.Tests
{
    // Starts each test on an empty player and steps its frames.
    static class Game
    {
        public static void Fresh()
        {
            // Each test's constructor calls this, so every test begins with no live objects.
            PlayerLoop.Reset();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // One Step is one frame. The effect tests count it as 1/60 s.
                PlayerLoop.Step();
            }
        }

        public static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// Deactivated before AddComponent, so Awake and OnEnable wait until the caller has set
        /// fields and activates it.
        /// </summary>
        public static T Inactive<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        public static Transform At(string name, float x, float y, float z)
        {
            Transform t = new GameObject(name).transform;
            t.position = new Vector3(x, y, z);
            return t;
        }

        // The live objects of that name.
        public static GameObject[] Live(string name)
        {
            // Exact name match. Several objects may share a name, hence an array.
            return System.Array.FindAll(PlayerLoop.LiveObjects(), go => go.name == name);
        }
    }
}
