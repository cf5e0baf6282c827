// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the link to the GameObject and the enabled flag.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        /// <summary>
        /// Any string is accepted as a tag and compared as it is, including by CompareTag, where
        /// Unity reports a tag not defined in the project.
        /// </summary>
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal void Attach(GameObject go) { owner = go; name = go.name; }
        internal virtual void ResetForClone(GameObject go)
        {
            Attach(go);
            awoken = started = false;
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(System.Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return owner.tag == tag; }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool onEnableCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            onEnableCalled = false;
        }
    }
}
