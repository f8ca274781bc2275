// Stand-in for Unity's coroutine types (engine stand-in; no Unity here): Coroutine and the
// yield instructions the game yields; the player loop resumes each in its phase.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Wait phase;
        float until;
        bool realtime;
        object waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void WaitFor(object instruction)
        {
            phase = Wait.Frame;
            until = 0f;
            realtime = false;
            waitOn = null;
            if (instruction is WaitForSeconds)
            {
                until = Time.time + ((WaitForSeconds)instruction).seconds;
            }
            else if (instruction is WaitForSecondsRealtime)
            {
                realtime = true;
                until = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)instruction).seconds;
            }
            else if (instruction is WaitForFixedUpdate)
            {
                phase = Wait.FixedUpdate;
            }
            else if (instruction is WaitForEndOfFrame)
            {
                phase = Wait.EndOfFrame;
            }
            else if (instruction is Coroutine || instruction is AsyncOperation)
            {
                waitOn = instruction;
            }
        }

        internal bool Ready(Wait now)
        {
            if (now != phase)
            {
                return false;
            }
            if (waitOn is Coroutine)
            {
                return ((Coroutine)waitOn).done;
            }
            if (waitOn is AsyncOperation)
            {
                return ((AsyncOperation)waitOn).isDone;
            }
            return (realtime ? Time.realtimeSinceStartup : Time.time) >= until - 1e-5f;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity derives this from CustomYieldInstruction; here it is a plain YieldInstruction, timed
    /// by Coroutine.WaitFor against realtimeSinceStartup.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A yield instruction that holds the coroutine while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Jumps from 0 to 1 when done; Unity's loads report progress in between.
            get { return isDone ? 1f : 0f; }
        }
    }
}
