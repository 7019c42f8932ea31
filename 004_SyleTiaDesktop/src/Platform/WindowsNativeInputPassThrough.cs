using System;
using System.Runtime.InteropServices;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using SyleTia.Classes.Platform.Input;

namespace SyleTia.Desktop.Platform
{
    /// <summary>
    /// Windows implementation of the native input pass-through (flag IframeWebViewDomOverlay): the WebView2 hosts DOM content
    /// in an HWND <b>above</b> its swap chain — a popup that covers the host in Avalonia is nevertheless below this HWND,
    /// the real mouse events go there, so the WebView2 swallows the popup clicks. We disable the host
    /// HWND (<c>WS_DISABLED</c>): the events then reach the Avalonia window.
    /// Win32: <c>EnableWindow</c>, <c>GetWindowRect</c>, <c>EnumChildWindows</c> — user32 via P/Invoke.
    /// </summary>
    internal static class WindowsNativeInputPassThrough
    {
        /// <summary>
        /// Allows for rounding between Avalonia's scaled origin and the native window rectangle.
        /// </summary>
        private const int PositionTolerance = 2; // screen pixels

        /// <summary>Idempotent: for <paramref name="host"/> arranged in the visual tree, searches a child HWND of
        /// the main window (matching class, same position) and disables it. Returns the resulting state.</summary>
        public static NativeInputPassThrough.Result Apply( Control host, string nativeClass )
        {
            // On other platforms this always reports NotFound and never touches native windows.
            if( !OperatingSystem.IsWindows() ) { return NativeInputPassThrough.Result.NotFound; }

            var top = TopLevel.GetTopLevel( host );
            var hwndTop = top?.TryGetPlatformHandle()?.Handle ?? IntPtr.Zero;
            // Pending means the caller may try again once the host has a native handle and has
            // been laid out.
            if( hwndTop == IntPtr.Zero || !host.IsArrangeValid ) { return NativeInputPassThrough.Result.Pending; }

            var origin = host.PointToScreen( new Avalonia.Point( 0, 0 ) );
            var found = FindHost( hwndTop, origin, nativeClass );
            // Not found is treated as Pending, since the browser child window can appear after
            // layout.
            if( found == IntPtr.Zero ) { return NativeInputPassThrough.Result.Pending; }

            // Already disabled reports AlreadyDisabled, so repeated calls never toggle the window
            // state.
            if( !IsWindowEnabled( found ) ) { return NativeInputPassThrough.Result.AlreadyDisabled; }
            EnableWindow( found, false );
            return NativeInputPassThrough.Result.Disabled;
        }

        /// <summary>Direct child HWND of the main window whose top-left corner matches <paramref name="origin"/>
        /// (screen coordinates of the host) and which contains a window whose class begins with
        /// <paramref name="nativeClass"/> (e.g. "Chrome_WidgetWin").</summary>
        private static IntPtr FindHost( IntPtr top, Avalonia.PixelPoint origin, string nativeClass )
        {
            var directChildren = new System.Collections.Generic.List<IntPtr>();
            // EnumChildWindows visits all descendants; the GetParent check keeps only direct
            // children.
            EnumChildWindows( top, ( h, _ ) => { if( GetParent( h ) == top ) { directChildren.Add( h ); } return true; }, IntPtr.Zero );

            foreach( var candidate in directChildren )
            {
                if( !GetWindowRect( candidate, out var rect ) ) { continue; }
                // Matches on the top-left corner only; size is not compared.
                if( Math.Abs( rect.Left - origin.X ) > PositionTolerance || Math.Abs( rect.Top - origin.Y ) > PositionTolerance ) { continue; }
                if( ContainsClass( candidate, nativeClass ) ) { return candidate; }
            }
            return IntPtr.Zero;
        }

        private static bool ContainsClass( IntPtr parent, string className )
        {
            bool found = false;
            var sb = new StringBuilder( 256 );
            // Returning false stops the enumeration at the first class-name prefix match; matching
            // is case-sensitive.
            EnumChildWindows( parent, ( h, _ ) => { sb.Clear(); GetClassName( h, sb, sb.Capacity ); found = sb.ToString().StartsWith( className, StringComparison.Ordinal ); return !found; }, IntPtr.Zero );
            return found;
        }

        private struct Rect { public int Left, Top, Right, Bottom; }

        [DllImport( "user32.dll" )] private static extern bool EnumChildWindows( IntPtr parent, EnumWindowsProc callback, IntPtr lParam );
        [DllImport( "user32.dll" )] private static extern IntPtr GetParent( IntPtr hwnd );
        [DllImport( "user32.dll" )] private static extern bool GetWindowRect( IntPtr hwnd, out Rect rect );
        [DllImport( "user32.dll" )] private static extern bool EnableWindow( IntPtr hwnd, bool enable );
        [DllImport( "user32.dll" )] private static extern bool IsWindowEnabled( IntPtr hwnd );
        [DllImport( "user32.dll", CharSet = CharSet.Unicode )] private static extern int GetClassName( IntPtr hwnd, StringBuilder name, int max );
        private delegate bool EnumWindowsProc( IntPtr hwnd, IntPtr lParam );
    }
}
