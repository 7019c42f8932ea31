using System;
using System.Collections.Generic;
using Avalonia.Media.Imaging;
using Avalonia.Threading;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Cache mémoire des bitmaps décodées, partagé par les écrans (fonds, images, boutons) et borné
    /// par un budget en octets dérivé de la taille de l'écran (<see cref="InitScreenCap"/>). Les
    /// bitmaps les moins récemment servies sortent en premier.
    /// <para>Règle de propriété : une bitmap du cache (<see cref="IsCached"/>) n'est jamais libérée
    /// par ceux qui l'affichent ; une bitmap hors cache est libérée par son propriétaire via
    /// <see cref="DisposeDeferred"/>. Une bitmap évincée n'est pas libérée par le cache : elle
    /// repasse à celui qui l'affiche encore, ou au ramasse-miettes.</para>
    /// </summary>
    public static class BitmapMemoryCache
    {
        private const long Mb = 1024L * 1024L;

        /// <summary>Budget avant <see cref="InitScreenCap"/>.</summary>
        private const long DefaultBudgetBytes = 128 * Mb;
        private const long MinBudgetBytes = 64 * Mb;
        private const long MaxBudgetBytes = 512 * Mb;

        /// <summary>Nombre d'écrans pleins (32 bits/pixel) que le budget peut contenir.</summary>
        private const int ScreensInBudget = 12;

        /// <summary>Délai avant libération d'une bitmap retirée de l'affichage : le rendu en cours
        /// peut encore la lire pendant une ou deux frames.</summary>
        private static readonly TimeSpan DisposeDelay = TimeSpan.FromSeconds(1);

        private static readonly object _lock = new object();
        private static readonly Dictionary<string, LinkedListNode<Entry>> _byKey = new Dictionary<string, LinkedListNode<Entry>>(StringComparer.Ordinal);
        private static readonly HashSet<Bitmap> _cached = new HashSet<Bitmap>(ReferenceEqualityComparer.Instance);
        /// <summary>Most recently used first.</summary>
        private static readonly LinkedList<Entry> _lru = new LinkedList<Entry>();
        private static readonly List<Bitmap> _pendingDispose = new List<Bitmap>();
        private static bool _flushScheduled;
        private static long _cachedBytes;
        private static long _budgetBytes = DefaultBudgetBytes;

        /// <summary>Budget du cache, en octets.</summary>
        public static long BudgetBytes
        {
            get { lock (_lock) { return _budgetBytes; } }
        }

        /// <summary>Octets occupés par les bitmaps du cache.</summary>
        public static long CachedBytes
        {
            get { lock (_lock) { return _cachedBytes; } }
        }

        /// <summary>Nombre de bitmaps dans le cache.</summary>
        public static int CachedCount
        {
            get { lock (_lock) { return _lru.Count; } }
        }

        /// <summary>
        /// Fixe le budget d'après la taille de l'écran du player (DIP) : <see cref="ScreensInBudget"/>
        /// écrans pleins, borné à 64–512 Mo. Évince aussitôt si le cache dépasse le nouveau budget.
        /// </summary>
        public static void InitScreenCap(int width, int height)
        {
            long screenBytes = (long)Math.Max(0, width) * Math.Max(0, height) * 4;
            long budget = screenBytes > 0
                ? Math.Clamp(screenBytes * ScreensInBudget, MinBudgetBytes, MaxBudgetBytes)
                : DefaultBudgetBytes;
            lock (_lock)
            {
                _budgetBytes = budget;
                EvictOverBudget();
            }
        }

        /// <summary>Vrai si <paramref name="bitmap"/> appartient au cache (à ne pas libérer par l'appelant).</summary>
        public static bool IsCached(Bitmap bitmap)
        {
            if (bitmap == null) return false;
            lock (_lock) { return _cached.Contains(bitmap); }
        }

        /// <summary>Bitmap mémorisée sous <paramref name="key"/> (marquée comme la plus récente).</summary>
        public static bool TryGet(string key, out Bitmap bitmap)
        {
            bitmap = null;
            if (string.IsNullOrEmpty(key)) return false;
            lock (_lock)
            {
                if (!_byKey.TryGetValue(key, out LinkedListNode<Entry> node))
                    return false;
                _lru.Remove(node);
                _lru.AddFirst(node);
                bitmap = node.Value.Bitmap;
                return true;
            }
        }

        /// <summary>
        /// Confie <paramref name="bitmap"/> au cache sous <paramref name="key"/>. Une bitmap plus grosse
        /// que le budget entier n'est pas retenue (renvoie faux : l'appelant en reste propriétaire).
        /// </summary>
        public static bool Add(string key, Bitmap bitmap)
        {
            if (string.IsNullOrEmpty(key) || bitmap == null) return false;
            long size = SizeOf(bitmap);
            lock (_lock)
            {
                if (size > _budgetBytes) return false;
                if (_byKey.TryGetValue(key, out LinkedListNode<Entry> existing))
                {
                    if (ReferenceEquals(existing.Value.Bitmap, bitmap)) return true;
                    Forget(existing);
                }
                var node = _lru.AddFirst(new Entry(key, bitmap, size));
                _byKey[key] = node;
                _cached.Add(bitmap);
                _cachedBytes += size;
                EvictOverBudget();
                return _cached.Contains(bitmap);
            }
        }

        /// <summary>
        /// Libère <paramref name="bitmap"/> après un court délai (sur le thread UI), le temps que le
        /// rendu la lâche. Sans effet sur une bitmap du cache.
        /// </summary>
        public static void DisposeDeferred(Bitmap bitmap)
        {
            if (bitmap == null) return;
            lock (_lock)
            {
                if (_cached.Contains(bitmap)) return;
                if (!_pendingDispose.Contains(bitmap))
                    _pendingDispose.Add(bitmap);
                if (_flushScheduled) return;
                _flushScheduled = true;
            }
            Dispatcher.UIThread.Post(() => DispatcherTimer.RunOnce(FlushPendingDisposals, DisposeDelay), DispatcherPriority.Background);
        }

        private static void FlushPendingDisposals()
        {
            Bitmap[] batch;
            lock (_lock)
            {
                // A bitmap handed to the cache since it was queued now belongs to the cache.
                batch = _pendingDispose.FindAll(b => !_cached.Contains(b)).ToArray();
                _pendingDispose.Clear();
                _flushScheduled = false;
            }
            foreach (Bitmap bitmap in batch)
            {
                try
                {
                    bitmap.Dispose();
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError("BitmapMemoryCache.DisposeDeferred", ex);
                }
            }
        }

        /// <summary>Caller holds _lock.</summary>
        private static void EvictOverBudget()
        {
            while (_cachedBytes > _budgetBytes && _lru.Last != null)
                Forget(_lru.Last);
        }

        /// <summary>Caller holds _lock. The bitmap is not disposed: see the ownership rule above.</summary>
        private static void Forget(LinkedListNode<Entry> node)
        {
            _lru.Remove(node);
            _byKey.Remove(node.Value.Key);
            _cached.Remove(node.Value.Bitmap);
            _cachedBytes -= node.Value.Size;
        }

        private static long SizeOf(Bitmap bitmap)
        {
            try
            {
                return (long)bitmap.PixelSize.Width * bitmap.PixelSize.Height * 4;
            }
            catch (ObjectDisposedException)
            {
                return 0;
            }
        }

        private readonly struct Entry
        {
            public Entry(string key, Bitmap bitmap, long size)
            {
                Key = key;
                Bitmap = bitmap;
                Size = size;
            }

            public string Key { get; }
            public Bitmap Bitmap { get; }
            public long Size { get; }
        }
    }
}
