// Stand-in for the Unity engine (UnityEngine.Object, ScriptableObject): destroyed objects compare equal to null, Instantiate clones hierarchies, Destroy is immediate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public partial class Object
    {
        private static int _nextId;
        private int _id = ++_nextId;
        internal bool _destroyed;
        private string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        internal Object CopyFresh()
        {
            Object copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._destroyed = false;
            return copy;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Called once when a plain engine object is destroyed.</summary>
        protected virtual void OnObjectDestroyed() { }

        /// <summary>
        /// Destroy removes the object at once in this stub. Unity defers it to the end of the
        /// current frame, so there code after the call still sees the object.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Transform t) Debug.LogError($"Destroying the transform component is not permitted. Destroy the GameObject '{t.name}' instead.");
            else if (obj is Component c) c.DestroyComponent();
            else { obj._destroyed = true; obj.OnObjectDestroyed(); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        /// <summary>Clones the hierarchy of a game object (or of a component's object) under parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a game object, or the object a component is on, can be cloned here. For any
            // other object, such as a ScriptableObject, srcGo is null and the call throws, whereas
            // Unity returns a copy.
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            root.transform.SetParentRaw(parent);
            if (root.activeInHierarchy) root.OnActiveChanged(true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src, map);
            foreach (Transform child in src.transform.Children.ToList())
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields are replaced by new, empty events in this stub, so even
                    // persistent listeners are lost. Unity's clone keeps persistent listeners.
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(c, m); }
                    else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)
                             && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, copy);
                    }
                }
        }

        /// <summary>Objects and components of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost.Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.LiveComponents)
                    if (c is T tc) found.Add(tc);
            }
            return found.ToArray();
        }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
