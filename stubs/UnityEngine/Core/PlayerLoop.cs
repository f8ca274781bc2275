// Part of the engine stand-in (no Unity here): the player loop. Each frame advances Time by a
// fixed 1/60 s and runs Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, the end of
// the frame, pending destroys and scene loads, in Unity's order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static bool buildingAsset;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static float fixedTime;
        static int outside;

        public static bool quitRequested { get; internal set; }

        // Physics and other engine parts that run in the fixed step.
        internal static event Action fixedStep;

        // Runs the action on the main thread at the start of the next frame.
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        // Work off the main thread that will Post its answer (a web request in flight). Run lets it
        // finish before each frame, so game time does not outrun the answer.
        public static void BeginOutside()
        {
            System.Threading.Interlocked.Increment(ref outside);
        }

        public static void EndOutside()
        {
            System.Threading.Interlocked.Decrement(ref outside);
        }

        internal static void Register(GameObject go)
        {
            live.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            live.Remove(go);
        }

        public static GameObject[] LiveObjects()
        {
            return live.ToArray();
        }

        // Builds objects that are assets (prefabs): they get no lifecycle calls until instantiated.
        public static T BuildAsset<T>(Func<T> build)
        {
            bool before = buildingAsset;
            buildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                buildingAsset = before;
            }
        }

        // Runs frames until that much game time has passed, or the game quits.
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref outside) <= 0, 60000);
                Step();
            }
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            Action action;
            while (posted.TryDequeue(out action))
            {
                Guard(action);
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
            while (Time.timeScale > 0f && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                if (fixedStep != null)
                {
                    Guard(fixedStep);
                }
                Time.inFixedStep = false;
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            }
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);
            CallAll("LateUpdate");
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            SceneManagement.SceneManager.LoadPending();
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && Runs(mb))
                {
                    Messages.Call(mb, message);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.Ready(phase))
                {
                    Advance(c);
                }
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    c.stack.Clear();
                }
                if (!moved)
                {
                    if (c.stack.Count > 0)
                    {
                        c.stack.Pop();
                    }
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.WaitFor(current);
                return;
            }
        }

        // ---- Invoke ----

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == owner);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.owner.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.due > Time.time + 1e-5f)
                {
                    continue;
                }
                if (entry.rate > 0f)
                {
                    entry.due += entry.rate;
                }
                else
                {
                    invokes.Remove(entry);
                }
                Messages.Call(entry.owner, entry.method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in pendingDestroy.ToArray())
            {
                if (entry.Value <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        entry.Key.DestroyNow();
                    }
                }
            }
        }

        // Ends every object of the running game and resets the clock: a fresh start, for tests.
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            live.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Action ignored;
            while (posted.TryDequeue(out ignored))
            {
            }
            fixedTime = 0f;
            quitRequested = false;
            Time.Reset();
        }
    }
}
