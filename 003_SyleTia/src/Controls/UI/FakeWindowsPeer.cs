using System.Collections.Generic;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace SyleTia.Controls.UI
{
    public class FakeWindowsPeer : WindowAutomationPeer
    {
        public FakeWindowsPeer(Window window) : base(window)
        {
        }

        /// <summary>
        /// Returning null exposes no children, so automation clients cannot walk into the window's
        /// contents.
        /// </summary>
        protected override List<AutomationPeer>? GetChildrenCore()
        {
            return null;
        }
    }
}
