/*
 * Display-change notifier that never reports anything: Start and Stop do nothing and the empty add
 * accessor discards handlers, so no event can ever fire.
 */
using System;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Display
{
    /// <summary>No-op: no cross-platform display-change event API.</summary>
    public sealed class NullDisplayChangeNotifier : IDisplayChangeNotifier
    {
        /// <inheritdoc />
        public event Action? OnDisplayChanged { add { } remove { } }
        public string Description => "No-op (unsupported)";
        /// <inheritdoc />
        public void Start() { }
        /// <inheritdoc />
        public void Stop() { }
    }
}
