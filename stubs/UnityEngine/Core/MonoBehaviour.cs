// Stand-in for Unity (UnityEngine): MonoBehaviour, the base of scripts: coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started, pendingStart;
        internal System.Action update, fixedUpdate, lateUpdate;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                EngineHost.RaiseLog("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            coroutines.Add(c);
            Coroutines.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (c.routine == routine) Coroutines.Stop(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (routine.owner == this) Coroutines.Stop(routine);
        }

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.invokes.Add(new Coroutines.Invocation
        {
            owner = this,
            method = methodName,
            due = Time.timeDouble + time,
            frame = EngineHost.FrameCount
        });

        public void CancelInvoke(string methodName) => Coroutines.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
