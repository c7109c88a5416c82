// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation with Awake/OnEnable/OnDisable, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        private Transform _transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform.Attach(this);
            EngineHost.Register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(GameObject src, Dictionary<Object, Object> map)
        {
            name = src.name;
            _activeSelf = src._activeSelf;
            map[src] = this;
            foreach (Component c in src.LiveComponents)
            {
                Component copy = (Component)c.CopyFresh();
                copy.ResetForClone();
                copy.Attach(this);
                if (copy is Transform t) _transform = t;
                map[c] = copy;
            }
            EngineHost.Register(this);
        }

        internal IEnumerable<Component> LiveComponents => _components.Where(c => !c._destroyed).ToList();

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // A destroyed object returns quietly here, unlike Unity, which throws
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (_activeSelf == value || _destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) OnActiveChanged(!was);
        }

        internal void OnActiveChanged(bool active)
        {
            foreach (Component c in LiveComponents)
                if (c is MonoBehaviour b)
                {
                    if (active) b.Activate();
                    else b.Deactivate(true);
                }
            foreach (Transform ch in transform.Children.ToList())
                if (ch.gameObject._activeSelf) ch.gameObject.OnActiveChanged(active);
        }

        internal void DestroyTree(bool detach)
        {
            if (_destroyed) return;
            foreach (Transform ch in transform.Children.ToList()) ch.gameObject.DestroyTree(false);
            foreach (Component c in LiveComponents) c.Kill();
            if (detach) transform.SetParentRaw(null);
            _destroyed = true;
            EngineHost.Unregister(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// This stub attaches the component even when the GameObject is destroyed, unlike Unity,
        /// which throws MissingReferenceException for AddComponent on a destroyed GameObject.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            if (c is MonoBehaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => LiveComponents.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform ch in transform.Children) ch.gameObject.CollectInChildren(list, includeInactive);
        }
    }
}
