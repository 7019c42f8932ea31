using Avalonia.Controls;
using Avalonia.Platform;
using LibVLCSharp.Shared;
using System;
using System.Diagnostics;
using System.Reflection;
using SyleTia.Classes.Diagnostics;

namespace SyleTia.Controls.UI
{
    /// <summary>
    /// Avalonia control holding an OS subwindow that VLC renders into.
    /// LibVLCSharp's MediaPlayer exposes platform-specific setters (Hwnd on
    /// Windows, XWindow on X11, NsObject on macOS); we pick the one that
    /// matches the running OS so the same call site works on all three.
    /// </summary>
    public class VlcVideoView : NativeControlHost
    {
        private MediaPlayer _mediaPlayer;
        private IPlatformHandle _nativeHandle;

        public MediaPlayer MediaPlayer
        {
            get => _mediaPlayer;
            set
            {
                // Reassigning the same player would detach and reattach it to the same window, so
                // identical references are ignored.
                if (ReferenceEquals(_mediaPlayer, value))
                    return;

                // The old player is unhooked from the window before the new one takes it, so two
                // players never hold the same native surface.
                DetachFromHandle();
                _mediaPlayer = value;
                AttachToHandle();
            }
        }

        /// <summary>
        /// Android-only: when set, creates the native render target for the
        /// media player instead of the default NativeControlHost handle.
        /// Returns the handle to host plus a cleanup callback, or null to fall
        /// back to the default path.
        /// </summary>
        public static Func<IPlatformHandle, MediaPlayer, VlcVideoView, (IPlatformHandle handle, Action cleanup)?> AndroidSurfaceFactory { get; set; }

        /// <summary>
        /// Lets the owner decide whether the native surface is really showing
        /// content. Default is "ready" when no probe is set or the probe throws.
        /// </summary>
        public Func<bool> NativeSurfaceReadyProbe { get; set; }

        public bool IsNativeSurfaceReady
        {
            get
            {
                // A missing probe or one that throws counts as ready, so callers never see an
                // exception from this property.
                try { return NativeSurfaceReadyProbe?.Invoke() ?? true; }
                catch { return true; }
            }
        }

        protected override IPlatformHandle CreateNativeControlCore(IPlatformHandle parent)
        {
            // The Android factory path only runs once a player exists; with no player the default
            // handle is used and attached later through the MediaPlayer setter.
            if (OperatingSystem.IsAndroid()
                && AndroidSurfaceFactory is { } factory
                && _mediaPlayer != null)
            {
                try
                {
                    var result = factory(parent, _mediaPlayer, this);
                    if (result is { } r)
                    {
                        _nativeHandle = r.handle;
                        // When a cleanup callback is stored, DestroyNativeControlCore calls it
                        // instead of DetachFromHandle.
                        _androidCleanup = r.cleanup;
                        return r.handle;
                    }
                }
                catch
                {
                    // Factory failed → fall through to the default NativeControlHost path.
                }
            }

            var sw = Stopwatch.StartNew();
            // The default handle must exist before AttachToHandle runs, since attaching does
            // nothing while the handle is null.
            _nativeHandle = base.CreateNativeControlCore(parent);
            var z = sw.ElapsedMilliseconds;
            sw.Restart();
            AttachToHandle();
            VideoDiag.Log($"[VID-PROF] HWND create={z}ms attach(set_hwnd)={sw.ElapsedMilliseconds}ms (UI)");
            return _nativeHandle;
        }

        protected override void DestroyNativeControlCore(IPlatformHandle control)
        {
            var sw = Stopwatch.StartNew();
            // The Android cleanup callback runs once and is cleared, and failures in it are
            // swallowed so the base destroy still runs.
            if (_androidCleanup != null)
            {
                try { _androidCleanup(); } catch { /* ignore */ }
                _androidCleanup = null;
            }
            else
            {
                DetachFromHandle();
            }
            var z = sw.ElapsedMilliseconds;
            sw.Restart();
            // The player is detached before the native window is destroyed, so it never keeps a
            // handle to a window that is gone.
            base.DestroyNativeControlCore(control);
            _nativeHandle = null;
            VideoDiag.Log($"[VID-PROF] HWND detach(set_hwnd0)={z}ms destroy={sw.ElapsedMilliseconds}ms (UI)");
        }

        /// <summary>
        /// Cleanup callback returned by <see cref="AndroidSurfaceFactory"/>;
        /// used instead of <see cref="DetachFromHandle"/> when set.
        /// </summary>
        private Action _androidCleanup;

        /// <summary>
        /// Platform-specific output setters of the MediaPlayer, looked up by
        /// reflection once at type init.
        /// </summary>
        private static readonly PropertyInfo _hwndProp =
            typeof(MediaPlayer).GetProperty("Hwnd");
        /// <summary>
        /// The setters are looked up by name, and each is null when the property does not exist,
        /// which turns the matching set call below into a no-op.
        /// </summary>
        private static readonly PropertyInfo _xwindowProp =
            typeof(MediaPlayer).GetProperty("XWindow");
        private static readonly PropertyInfo _nsobjectProp =
            typeof(MediaPlayer).GetProperty("NsObject");

        private void AttachToHandle()
        {
            // Attaching needs both a player and a native handle; whichever arrives second triggers
            // the attach.
            if (_mediaPlayer == null || _nativeHandle == null)
                return;

            if (OperatingSystem.IsWindows())
            {
                _hwndProp?.SetValue(_mediaPlayer, _nativeHandle.Handle);
            }
            else if (OperatingSystem.IsLinux())
            {
                // X11 window ids go in as a 32-bit unsigned value, so the pointer-sized handle is
                // narrowed with a cast.
                _xwindowProp?.SetValue(_mediaPlayer, (uint)_nativeHandle.Handle);
            }
            else if (OperatingSystem.IsMacOS())
            {
                _nsobjectProp?.SetValue(_mediaPlayer, _nativeHandle.Handle);
            }
        }

        private void DetachFromHandle()
        {
            // Only the player is checked here; the zero value is written whether or not a handle
            // is currently attached.
            if (_mediaPlayer == null)
                return;

            if (OperatingSystem.IsWindows())
            {
                _hwndProp?.SetValue(_mediaPlayer, IntPtr.Zero);
            }
            else if (OperatingSystem.IsLinux())
            {
                _xwindowProp?.SetValue(_mediaPlayer, 0u);
            }
            else if (OperatingSystem.IsMacOS())
            {
                _nsobjectProp?.SetValue(_mediaPlayer, IntPtr.Zero);
            }
        }
    }
}
