// Stands in for Unity's engine: the frame loop. The host calls UnityEngine.PlayerLoop.RunFrame() (stand-in
// only) once a frame: time advances one fixed step, then Start, Update, Invoke, coroutines, LateUpdate,
// end-of-frame coroutines, scene loads and the destruction of the objects destroyed in the frame, in Unity's
// order. PlayerLoop.Quit() (stand-in only) ends the game as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float due;
            internal float repeatRate;
        }

        class PendingDestroy
        {
            internal Object target;
            internal float due;
        }

        // The time a frame lasts, in seconds (stand-in only).
        public static float FrameStep = 1f / 30f;

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly List<Action> endOfFrame = new List<Action>();

        internal static bool inFrame;

        // Runs one frame (stand-in only).
        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                Frame();
            }
            finally
            {
                inFrame = false;
            }
        }

        static void Frame()
        {
            Time.Advance(FrameStep);

            foreach (var mb in Lifecycle.awake.ToArray())
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Lifecycle.Call(mb, "Start");
                }

            Each("Update");

            foreach (var invocation in invokes.Where(i => i.due <= Time.time + 1e-4f).ToArray())
            {
                if (invocation.repeatRate > 0f)
                    invocation.due += invocation.repeatRate;
                else
                    invokes.Remove(invocation);
                if (!invocation.owner.destroyed)
                    Lifecycle.Call(invocation.owner, invocation.methodName);
            }

            foreach (var c in coroutines.ToArray())
                if (!c.done && !(c.waitingOn is WaitForEndOfFrame) && Ready(c))
                    Step(c);

            Each("LateUpdate");

            foreach (var c in coroutines.ToArray())
                if (!c.done && c.waitingOn is WaitForEndOfFrame)
                    Step(c);

            foreach (var action in endOfFrame.ToArray())
            {
                endOfFrame.Remove(action);
                action();
            }

            foreach (var d in destroys.Where(d => d.due <= Time.time + 1e-4f).ToArray())
            {
                destroys.Remove(d);
                if (d.target)
                    d.target.DestroyNow();
            }
        }

        // Ends the game as Unity does on quitting: OnApplicationQuit to every live behaviour (stand-in only).
        public static void Quit()
        {
            foreach (var mb in Lifecycle.awake.ToArray())
                Lifecycle.Call(mb, "OnApplicationQuit");
        }

        // Runs an action at the end of the current frame (or of the next one when called between frames).
        internal static void AtEndOfFrame(Action action)
        {
            endOfFrame.Add(action);
        }

        static void Each(string message)
        {
            foreach (var mb in Lifecycle.awake.ToArray())
                if (mb.started && mb.isActiveAndEnabled)
                    Lifecycle.Call(mb, message);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add(new PendingDestroy { target = target, due = Time.time + delay });
        }

        internal static void Start(Coroutine c)
        {
            coroutines.Add(c);
            Step(c);
        }

        // Whether what the coroutine waits for is over; a yield lasts at least till the next frame.
        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.yieldedFrame)
                return false;
            var waiting = c.waitingOn;
            if (waiting is WaitForSeconds)
                return Time.time >= c.resumeAt - 1e-4f;
            var other = waiting as Coroutine;
            if (other != null)
                return other.done;
            var operation = waiting as AsyncOperation;
            return operation == null || operation.isDone;
        }

        // Runs the coroutine up to its next yield; a yielded enumerator runs nested in it.
        static void Step(Coroutine c)
        {
            c.waitingOn = null;
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    return;
                }
                var top = c.stack.Peek();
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
                        c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.Stop();
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = current;
                c.yieldedFrame = Time.frameCount;
                var wait = current as WaitForSeconds;
                if (wait != null)
                    c.resumeAt = Time.time + wait.seconds;
                return;
            }
        }
    }
}
