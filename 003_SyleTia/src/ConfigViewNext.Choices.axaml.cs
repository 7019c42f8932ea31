/*
 * Holds fixed choice tables for a partial configuration view: a four-second time window, the
 * selectable frame-cap values, and composition-mode names.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SyleTia.Classes;
using SyleTia.Classes.Helper;

namespace SyleTia
{
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {
        private static readonly TimeSpan SuperAdminTapWindow = TimeSpan.FromSeconds(4);
        /// <summary>
        /// Shared static readonly array, so every instance uses the same frame-cap list.
        /// </summary>
        private static readonly int[] FrameCapChoices = { 0, 20, 30, 60 };
        private static readonly string[] CompositionModeChoices =
        {
            "Off",
            "LowLatencyDxgiSwapChain",
            "RedirectionSurface",
            "DirectComposition"
        };
    }
}
