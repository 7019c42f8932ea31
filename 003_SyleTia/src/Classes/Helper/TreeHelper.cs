/*
 * Static helpers over the Avalonia element trees: recursive dumps of the logical and visual trees
 * to the info log, an ancestor search by type that also backs a hit-test lookup at a point, a
 * search for a BelvarioHtmlElement on the main view's current screen, and a name builder for such
 * elements.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using LorsaRo.Extensions;
using SyleTia.Classes.Extensions;
using SyleTia.Controls;
using System;
using System.Linq;

namespace SyleTia.Classes.Helper
{
    public static class TreeHelper
    {
        /// <summary>
        /// Logs one line per node, indented by one space per level; the name is shown only for a
        /// Canvas. A null or non-AvaloniaObject node is logged and ends the recursion.
        /// </summary>
        public static void PrintLogicalTree(int depth, object obj)
        {
            string objectType = "N/A";
            if(obj is Canvas){ objectType = ((Canvas)obj).Name; }
            PlayerErrorHelper.WriteLogInfo( $"{new string(' ', depth)}{obj}"+ " type:" + (obj != null ? $"{obj.GetType()} - name :{objectType}": "null object"));
            if (!(obj is AvaloniaObject))
                return;
            foreach (var child in LogicalExtensions.GetLogicalChildren(obj as ILogical))
                TreeHelper.PrintLogicalTree(depth + 1, child);
        }

        public static void PrintVisualTree(int depth, AvaloniaObject obj)
        {
            string objectType = "N/A";
            if (obj is Canvas) { objectType = ((Canvas)obj).Name; }
            PlayerErrorHelper.WriteLogInfo(new string(' ', depth) + $"{obj}" + " type:" + (obj != null ? $"{obj.GetType()} - name :{objectType}" : "null object"));
            // The children are enumerated again on every iteration and each is dumped at the next
            // depth.
            for (int i = 0; i < Avalonia.VisualTree.VisualExtensions.GetVisualChildren(obj as Visual).Count<Avalonia.Visual>(); ++i)
                TreeHelper.PrintVisualTree(depth + 1, Avalonia.VisualTree.VisualExtensions.GetVisualChildren(obj as Visual).ToList()[i]);

        }
        
        /// <summary>
        /// Starts from the parent, so child itself is never returned even if it is a T; climbs
        /// recursively and returns null when the chain ends.
        /// </summary>
        public static T TryFindParent<T>(this AvaloniaObject child)
            where T : AvaloniaObject
        {
            AvaloniaObject parentObject = UIExtension.GetParentObject(child);
            if (parentObject == null)
                return default(T);
            
            switch (parentObject)
            {
                case T parent:
                    return parent;
                default:
                    return TryFindParent<T>(parentObject);
            }
            
        }
        
        public static T TryFindFromPoint<T>(Control reference, Point point)
            where T : AvaloniaObject
        {
            // Hit-tests at point in reference's coordinates; the hit element is returned if it is
            // a T, otherwise its nearest ancestor of that type.
            AvaloniaObject element = reference.InputHitTest(point) as AvaloniaObject;
            if (element == null)
                return default(T);
            if (element is T)
                return (T)element;
            return TreeHelper.TryFindParent<T>(element);
        }

        public static BelvarioHtmlElement GetBalise(string baliseName)
        {
            // Only the current screen's MainCanvas is searched, among Borders whose Child is a
            // BelvarioHtmlElement named "Element_" plus the converted tag name; the first match is
            // taken.
            var BaliseBorder = WindowHelper.GetMainView()?.BelvaLorCurrentScreen.MainCanvas.Children.OfType<Border>().Where(item => item.Child is BelvarioHtmlElement && ((BelvarioHtmlElement)item.Child).Name == $"Element_{baliseName.AsWPFName()}").FirstOrDefault();
            // Null when the main view is missing or no border matches.
            if(BaliseBorder != null && BaliseBorder.Child is BelvarioHtmlElement)
            {
                return (BelvarioHtmlElement)BaliseBorder.Child;
            }
            return null;
        }

        /// <summary>
        /// Build the element name parameter of a BelvarioHtmlElement. Used for mandatory linkage between RessouceTransformer and Band
        /// </summary>
        public static string BuildElementName (string ParentName, string ElementName, string SuffixeName = "")
        {
            string newName = string.Empty;
            // With the default suffix the name keeps a trailing underscore: ("P","E") gives
            // "__P_E_", and ("P","E","S") gives "__P_E_S".
            newName = $"__{ParentName}_{ElementName}_{SuffixeName}";
            return newName;
        }
    }
}
