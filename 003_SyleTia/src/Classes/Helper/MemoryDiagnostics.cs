using System;
using System.Runtime;
using System.Timers;
using System.Threading;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Sondes et jalons de mesure mémoire (managée / native) en pleine session.
    /// </summary>
    public static class MemoryDiagnostics
    {
        /// <summary>
        /// Active la trace de surveillance mémoire.
        /// </summary>
        public static bool MemWatchTraceEnabled { get; set; } = true;

        /// <summary>
        /// Optional hooks set by platform-specific code; each one stays null where no probe is
        /// available.
        /// </summary>
        public static Func<string>? NativeMemoryProbe { get; set; }

        /// <summary>
        /// Sonde de la mémoire résidente privée du processus, en octets.
        /// </summary>
        public static Func<long>? NativePssBytesProbe { get; set; }

        /// <summary>
        /// Sonde du heap natif alloué, en octets.
        /// </summary>
        public static Func<long>? NativeHeapAllocatedProbe { get; set; }

        private static long _lastMarkBytes;
        private static string _lastMarkTag = "start";

        /// <summary>
        /// Returns -1 both when no probe is set and when the probe throws.
        /// </summary>
        public static long TryReadNativeHeapBytes()
        {
            try { return NativeHeapAllocatedProbe?.Invoke() ?? -1L; }
            catch { return -1L; }
        }

        /// <summary>
        /// Uses the current culture for the decimal separator; an exact zero shows as "+0.0Mo".
        /// </summary>
        public static string FormatDeltaMo(long deltaBytes)
        {
            var mb = deltaBytes / 1048576.0;
            return (mb < 0 ? "-" : "+") + Math.Abs(mb).ToString("0.0") + "Mo";
        }

        /// <summary>
        /// Jalon du heap NATIF dans le journal : loge l'allocation native et le
        /// delta depuis le jalon PRÉCÉDENT. Sans effet si
        /// <see cref="NativeHeapAllocatedProbe"/> n'est pas renseignée.
        /// </summary>
        public static void MarkNativeHeap(string tag)
        {
            try
            {
                var probe = NativeHeapAllocatedProbe;
                if (probe == null) return;
                var now = probe();
                // The first mark compares against 0, so its delta equals the whole allocation. The
                // tag swap that follows is not atomic with this exchange.
                var prev = System.Threading.Interlocked.Exchange(ref _lastMarkBytes, now);
                var prevTag = _lastMarkTag;
                _lastMarkTag = tag;
                // Integer division truncates toward zero, so a delta between -1 and +1 Mo is
                // logged as "+0".
                var deltaMo = (now - prev) / 1048576;
                PlayerErrorHelper.WriteLogInfo(
                    $"[NHEAP] {tag} alloc={now / 1048576}Mo Δ={(deltaMo >= 0 ? "+" : "")}{deltaMo}Mo (depuis '{prevTag}')");
            }
            catch { }
        }
    }
}
