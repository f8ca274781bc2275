// Stand-in for UnityEngine.Animator (engine stand-in; no Unity here): the game only starts and stops UI effect states on it; the state asked for is held, nothing is animated.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string playingState;
        internal int playingLayer;
        internal float playingFrom;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Only recorded here; Unity would play the state.
            playingState = stateName;
            playingLayer = layer;
            playingFrom = normalizedTime;
        }

        [System.Obsolete("Animator.Stop is obsolete; playback is controlled by the state machine.")]
        public void Stop()
        {
            playingState = null;
        }
    }
}
