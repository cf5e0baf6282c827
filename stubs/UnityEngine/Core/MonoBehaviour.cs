// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke by method name, run by EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal class InvokeEntry { public string method; public float due; }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            typeof(MonoBehaviour).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new List<Coroutine>());
            typeof(MonoBehaviour).GetField("invokes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new List<InvokeEntry>());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName);
            // A name with no matching method throws a NullReferenceException here; Unity only logs
            // that the coroutine couldn't be started.
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.Routine == routine).ToList()) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.Where(c => c.methodName == methodName).ToList()) co.Stop();
        }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) co.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add(new InvokeEntry { method = methodName, due = Time.time + time }); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        /// <summary>Runs the due Invokes; called by the frame loop.</summary>
        internal void RunInvokes()
        {
            foreach (var entry in invokes.ToList())
            {
                if (destroyed || entry.due > Time.time || !invokes.Contains(entry)) continue;
                invokes.Remove(entry);
                EngineLoop.Guard(() => EngineLoop.FindMethod(GetType(), entry.method).Invoke(this, null), this);
            }
        }
    }
}
