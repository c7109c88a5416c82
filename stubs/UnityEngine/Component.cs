// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): lifecycle messages and coroutines driven by EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }

        internal void Attach(GameObject go)
        {
            _go = go;
            go._components.Add(this);
            if (this is MonoBehaviour b) EngineHost.AddBehaviour(b);
        }

        internal virtual void ResetForClone() { }
        internal virtual void Kill() => _destroyed = true;

        internal void DestroyComponent()
        {
            Kill();
            _go?._components.Remove(this);
        }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && !_destroyed)
                {
                    if (value) b.Activate();
                    else b.Deactivate(false);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _enabledCalled, _started;

        internal override void ResetForClone() => _awoken = _enabledCalled = _started = false;

        internal void Activate()
        {
            if (EngineHost.Loading || _destroyed || _go == null || !_go.activeInHierarchy) return;
            if (!_awoken)
            {
                _awoken = true;
                EngineHost.Send(this, "Awake");
            }
            if (enabled && !_enabledCalled && !_destroyed && _go.activeInHierarchy)
            {
                _enabledCalled = true;
                EngineHost.Send(this, "OnEnable");
            }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (stopCoroutines) StopAllCoroutines();
            if (!_enabledCalled) return;
            _enabledCalled = false;
            EngineHost.Send(this, "OnDisable");
        }

        internal override void Kill()
        {
            Deactivate(true);
            if (_awoken) EngineHost.Send(this, "OnDestroy");
            _destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_go == null || !_go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.AddCoroutine(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
    }
}
