using SyleTia.Classes.Abstractions;
using Avalonia.Controls;

namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
    /// A single, static management class common to all keyboards displayed.
    /// It stores the global state of modifier keys and tracks the currently
    /// targeted <see cref="IKeyboardTarget"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The target is either an Avalonia <see cref="TextBox"/> or an
    /// <see cref="IWebBrowserAdapter"/> hosting a web page.
    /// Use <see cref="SetTarget(TextBox?)"/> or
    /// <see cref="SetBrowserTarget(IWebBrowserAdapter?)"/> to switch contexts.
    /// </para>
    /// </remarks>
    public static class KeyboardManager
    {
        /// <summary>
        /// Starts as the no-op sink so that key presses before any target is bound do nothing
        /// instead of dereferencing null.
        /// </summary>
        private static IKeyboardTarget _target = new NullKeyboardTarget();

        /// <summary>The currently targeted sink. Never null.</summary>
        public static IKeyboardTarget Target => _target;

        /// <summary>True when CapsLock modifier is active.</summary>
        public static bool CapsLockActive { get; set; } = false;

        /// <summary>True when Shift modifier is active.</summary>
        public static bool ShiftActive { get; set; } = false;

        /// <summary>True when NumLock modifier is active.</summary>
        public static bool NumLockActive { get; set; } = false;

        /// <summary>
        /// Route key inserts/deletes/navigation into the given <see cref="TextBox"/>.
        /// Pass null to revert to the no-op null target.
        /// </summary>
        public static void SetTarget(TextBox? textBox)
        {
            // A new wrapper is built on every call, so only the last bound target receives input;
            // the TextBox and browser targets never coexist.
            _target = textBox is not null
                ? new TextBoxKeyboardTarget(textBox)
                : new NullKeyboardTarget();
        }

        /// <summary>
        /// Route key inserts/deletes/navigation into the given browser adapter.
        /// Pass null to revert to the no-op null target.
        /// </summary>
        public static void SetBrowserTarget(IWebBrowserAdapter? browser)
        {
            // Replaces any TextBox target as well, because one shared field holds both kinds.
            _target = browser is not null
                ? new BrowserKeyboardTarget(browser)
                : new NullKeyboardTarget();
        }

        /// <summary>
        /// Reset the target to the no-op sink. Equivalent to SetTarget(null)
        /// but clearer at call sites that close a keyboard without knowing the
        /// target type.
        /// </summary>
        public static void ClearTarget()
        {
            _target = new NullKeyboardTarget();
        }
    }
