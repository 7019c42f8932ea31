using System;

namespace SyleTia.VirtualKeyboard.Controls;

/// <summary>
/// Handles <see cref="OnScreenKey.OnScreenKeyPress"/>.
/// </summary>
/// <param name="sender">The on-screen key whose logical key was pressed.</param>
/// <param name="e">Event data naming the key.</param>
public delegate void OnScreenKeyPressEventHandler(OnScreenKey sender, OnScreenKeyEventArgs e);

/// <summary>
/// Provides the on-screen key whose logical key was pressed.
/// </summary>
public class OnScreenKeyEventArgs : EventArgs
{
    /// <summary>
    /// The key that was pressed.
    /// </summary>
    public OnScreenKey OnScreenKey { get; }

    public OnScreenKeyEventArgs(OnScreenKey onScreenKey)
    {
        OnScreenKey = onScreenKey;
    }
}
