// Stand-in for the Universal Drag & Drop asset (UniversalDragDrop.DragDrop): callbacks registered for files dragged
// onto the window; the host's drop command fires them through Drop. The host has no drag that leaves the window
// without a drop, so exit callbacks are never called.
using System;
using System.Collections.Generic;

namespace UniversalDragDrop
{
    public static partial class DragDrop
    {
        private static readonly List<Action> _enter = new List<Action>();
        private static readonly List<Action<string[]>> _drop = new List<Action<string[]>>();

        public static void onDragEnter(Action callback) => _enter.Add(callback);
        public static void onDragExit(Action callback) { }
        public static void onDrop(Action<string[]> callback) => _drop.Add(callback);

        /// <summary>Files dragged in and dropped: the enter callbacks, then the drop callbacks with the paths.</summary>
        public static void Drop(string[] paths)
        {
            foreach (Action cb in _enter.ToArray()) cb();
            foreach (Action<string[]> cb in _drop.ToArray()) cb(paths);
        }

        /// <summary>Forgets every registered callback (EngineHost.Reset).</summary>
        internal static void Clear()
        {
            _enter.Clear();
            _drop.Clear();
        }
    }
}
