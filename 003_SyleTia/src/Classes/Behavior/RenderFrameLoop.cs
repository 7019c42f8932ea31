using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Behavior
{
    /// <summary>
    /// Pompe de frames centrale d'un TopLevel : un seul <see cref="TopLevel.RequestAnimationFrame"/>
    /// en vol par fenêtre, redistribué à tous les abonnés (marquee, horloge analogique, mesure de
    /// fluidité). Chaque abonné reçoit l'intervalle écoulé depuis la frame précédente. La pompe
    /// ne redemande une frame que tant qu'il reste au moins un abonné.
    /// </summary>
    public sealed class RenderFrameLoop
    {
        private static readonly ConditionalWeakTable<TopLevel, RenderFrameLoop> _loops = new ConditionalWeakTable<TopLevel, RenderFrameLoop>();

        private readonly TopLevel _topLevel;
        private readonly List<Subscription> _subscribers = new List<Subscription>();
        private readonly Action<TimeSpan> _onFrame;
        private bool _frameRequested;
        private TimeSpan? _lastTimestamp;

        private RenderFrameLoop(TopLevel topLevel)
        {
            _topLevel = topLevel;
            _onFrame = OnFrame;
        }

        /// <summary>
        /// Pompe du TopLevel qui héberge <paramref name="visual"/> ; <c>null</c> tant que le
        /// visuel n'est pas rattaché à une fenêtre (l'appelant réessaie après attachement).
        /// </summary>
        public static RenderFrameLoop For(Visual visual)
        {
            if (visual == null) return null;
            TopLevel topLevel = TopLevel.GetTopLevel(visual);
            if (topLevel == null) return null;
            return _loops.GetValue(topLevel, tl => new RenderFrameLoop(tl));
        }

        /// <summary>
        /// Abonne <paramref name="callback"/> aux frames (thread UI). Disposer le retour désabonne.
        /// </summary>
        public IDisposable Subscribe(Action<TimeSpan> callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            var subscription = new Subscription(this, callback);
            _subscribers.Add(subscription);
            RequestNextFrame();
            return subscription;
        }

        private void Unsubscribe(Subscription subscription)
        {
            _subscribers.Remove(subscription);
            // With nobody left the pump stops at the next frame; the next one starts from a fresh
            // timestamp so the first delta after a pause is not the whole pause.
            if (_subscribers.Count == 0)
                _lastTimestamp = null;
        }

        private void RequestNextFrame()
        {
            if (_frameRequested) return;
            _frameRequested = true;
            _topLevel.RequestAnimationFrame(_onFrame);
        }

        private void OnFrame(TimeSpan timestamp)
        {
            _frameRequested = false;
            if (_subscribers.Count == 0)
            {
                _lastTimestamp = null;
                return;
            }

            TimeSpan delta = _lastTimestamp.HasValue ? timestamp - _lastTimestamp.Value : TimeSpan.Zero;
            if (delta < TimeSpan.Zero) delta = TimeSpan.Zero;
            _lastTimestamp = timestamp;

            // Copy: a callback may unsubscribe itself (or another) while the list is walked.
            Subscription[] snapshot = _subscribers.ToArray();
            foreach (Subscription subscription in snapshot)
            {
                if (subscription.IsDisposed) continue;
                try
                {
                    subscription.Callback(delta);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError("RenderFrameLoop.OnFrame abonne en echec", ex);
                }
            }

            if (_subscribers.Count > 0)
                RequestNextFrame();
        }

        private sealed class Subscription : IDisposable
        {
            private RenderFrameLoop _owner;

            public Subscription(RenderFrameLoop owner, Action<TimeSpan> callback)
            {
                _owner = owner;
                Callback = callback;
            }

            public Action<TimeSpan> Callback { get; }

            public bool IsDisposed => _owner == null;

            public void Dispose()
            {
                RenderFrameLoop owner = _owner;
                if (owner == null) return;
                _owner = null;
                owner.Unsubscribe(this);
            }
        }
    }
}
