/*
 * Finds focus targets for directional or remote input inside a visual subtree. Descendants are
 * filtered by IsFocusTarget and taken in visual-tree order. NeighborFocusableIn keeps only the
 * outermost candidates, finds the one that is or contains the current element, and steps one place
 * with Neighbor, which returns null at either end rather than wrapping.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace SyleTia.Classes.Helper
{
	/// <summary>
	/// Focus navigation helpers for remote-control / directional input.
	/// </summary>
	public static class RemoteFocusHelper
	{
		public static InputElement? FirstFocusableIn(Visual? root)
		{
			if (root == null)
				return null;
			return root.GetVisualDescendants().OfType<InputElement>().FirstOrDefault(IsFocusTarget);
		}

		public static InputElement? NeighborFocusableIn(Visual? root, Visual? current, bool forward)
		{
			if (root == null || current == null)
				return null;
			List<InputElement> candidates = root.GetVisualDescendants().OfType<InputElement>().Where(IsFocusTarget).ToList();
			// Keep only the outermost targets: a candidate nested inside another candidate is dropped.
			List<InputElement> outermost = candidates
				.Where(target => !candidates.Any(other => other != target && other.IsVisualAncestorOf(target)))
				.ToList();
			// Outermost candidates never nest, so at most one can be or contain current; -1 when
			// none does, which Neighbor turns into null.
			int index = outermost.FindLastIndex(target => target == current || target.IsVisualAncestorOf(current));
			return Neighbor(outermost, index, forward);
		}

		/// <summary>
		/// With items A, B, C: index 1 forward gives C, index 2 forward gives null, index 0
		/// backward gives null.
		/// </summary>
		public static T? Neighbor<T>(IReadOnlyList<T>? items, int index, bool forward) where T : class
		{
			if (items == null || index < 0 || index >= items.Count)
				return null;
			int next = forward ? index + 1 : index - 1;
			if (next < 0 || next >= items.Count)
				return null;
			return items[next];
		}

		public static bool IsFocusTarget(InputElement element)
		{
			return element.Focusable
				&& element.IsEffectivelyEnabled
				&& element.IsEffectivelyVisible
				&& element is not ScrollViewer
				&& element is not ScrollBar;
		}

		/// <summary>
		/// True for every navigation method except pointer, so only a click keeps the caret where
		/// it lands.
		/// </summary>
		public static bool ShouldMoveCaretToEnd(NavigationMethod method)
		{
			return method != NavigationMethod.Pointer;
		}
	}
}
