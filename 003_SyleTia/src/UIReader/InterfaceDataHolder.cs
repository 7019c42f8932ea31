/*
 * Holds one panel's body style attributes and its flat list of controls. The constructor hands a
 * new dictionary and the style string to UiReaderExtension.CssStyleParser, then starts an empty
 * control list that AddControl appends to.
 */
using Avalonia.Controls;
using System.Collections.Generic;
using SyleTia.Classes.Extensions;

namespace SyleTia.UIReader
{
    public class InterfaceDataHolder
    {
        private Dictionary<string, string> _body_style_attributes;
        /// <summary>
        /// The flat list of controls that comprise this panel's content.
        /// </summary>
        private List<Control> _controls;

    public InterfaceDataHolder(string style)
    {
      _body_style_attributes = new Dictionary<string,string>();
      UiReaderExtension.CssStyleParser(_body_style_attributes, style);
      _controls = new List<Control>();
    }

        /// <summary>Controls that live flatly inside the host panel.</summary>
        public List<Control> Controls
        {
            get { return _controls; }
            // Replacing the list redirects later AddControl calls to the new list.
            set { _controls = value; }
        }
        public Dictionary<string, string> Body_style_attributes
        {
            get { return _body_style_attributes; }
            set { _body_style_attributes = value; }
        }

        public void AddControl(Control ctrl) => _controls.Add(ctrl);

    /// <summary>
    /// Starts false; nothing in this class reads or sets it.
    /// </summary>
    public bool LayoutAdapted { get; set; }

  }
}
