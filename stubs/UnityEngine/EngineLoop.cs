// Stand-in for the engine's player loop, called by the host that plays the engine's part: each
// Frame() runs Start, Update, the due coroutines and the due invokes; Reset() clears all for a test.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();

        // Real time moves on by one frame at the target rate; scaled time by that times timeScale.
        public static void Frame()
        {
            float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.realtimeSinceStartup += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Receive("Start", null);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live) behaviour.Receive("Update", null);
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && Time.frameCount >= routine.frame && Time.time >= routine.time) routine.Step();
            }
            foreach (Invocation call in invocations.ToArray())
            {
                if (Time.time >= call.time && invocations.Remove(call) && call.owner) call.owner.Receive(call.methodName, null);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray()) Object.Destroy(gameObject);
            behaviours.Clear();
            routines.Clear();
            invocations.Clear();
            Time.timeScale = 1f;
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Input.Reset();
        }
    }

    // A coroutine: it resumes in the next frame, or once its WaitForSeconds has passed in scaled time.
    internal sealed class Routine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator body;
        internal int frame;
        internal float time;

        internal Routine(MonoBehaviour owner, IEnumerator body)
        {
            this.owner = owner;
            this.body = body;
        }

        internal void Step()
        {
            if (!body.MoveNext())
            {
                EngineLoop.routines.Remove(this);
                return;
            }
            frame = Time.frameCount + 1;
            time = body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    internal sealed record Invocation(MonoBehaviour owner, string methodName, float time);
}
