// Stands in for Unity's engine (UnityEngine.MonoBehaviour): a script on a GameObject, with its coroutines and
// Invoke calls; the frame loop (PlayerLoop) calls its messages.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.Start(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in PlayerLoop.coroutines.Where(c => c.owner == this && c.routine == routine).ToArray())
                c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in PlayerLoop.coroutines.Where(c => c.owner == this).ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, methodName = methodName, due = Time.time + time, repeatRate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repeat rate is stored without a check, and a rate of zero or below later runs
            // the method once, unlike Unity, which rejects such a rate with an error.
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke()
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        }
    }
}
