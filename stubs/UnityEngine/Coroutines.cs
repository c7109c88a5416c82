// Stand-in for the Unity engine (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation ...): coroutines stepped by EngineHost.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool _done;
        internal AsyncOperation(bool done = false) { _done = done; }
        public virtual bool isDone => _done;
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        private int _waitFrame, _waitEof;
        private double _waitUntil;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal bool ReadyAtEndOfFrame => _wait is WaitForEndOfFrame && _waitEof < EngineHost.EndOfFrameCount;

        internal bool Ready()
        {
            if (_done || Time.frameCount <= _waitFrame) return false;
            switch (_wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return EngineHost.Now >= _waitUntil - 1e-9;
                case AsyncOperation a: return a.isDone;
                // A yielded Coroutine also lands here, so the waiting routine resumes on the next
                // frame instead of waiting for that coroutine to finish as Unity does.
                default: return true;
            }
        }

        internal void Step()
        {
            while (!_done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = cur;
                _waitFrame = Time.frameCount;
                _waitEof = EngineHost.EndOfFrameCount;
                if (cur is WaitForSeconds w) _waitUntil = EngineHost.Now + w._seconds;
                return;
            }
        }

        internal void Stop()
        {
            if (_done) return;
            _done = true;
            EngineHost.RemoveCoroutine(this);
        }
    }
}
