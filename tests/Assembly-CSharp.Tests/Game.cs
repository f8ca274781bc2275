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
            PlayerLoop.Reset();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Step();
            }
        }

        public static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
