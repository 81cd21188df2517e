// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace QuaneniaSoftware.Windows.Media {

	/// <summary>Helpers for the visual tree.</summary>
	public static class VisualTreeHelperExtended {

		/// <summary>Returns the nearest ancestor of <paramref name="obj"/> that is of <paramref name="ancestorType"/>, or null.</summary>
		public static DependencyObject GetAncestor(DependencyObject obj, Type ancestorType) {
			if (obj == null)
				return null;
			return GetCurrentOrAncestor(GetParent(obj), ancestorType);
		}

		/// <summary>Returns <paramref name="obj"/> when it is of <paramref name="ancestorType"/>, else its nearest such ancestor, or null.</summary>
		public static DependencyObject GetCurrentOrAncestor(DependencyObject obj, Type ancestorType) {
			if (ancestorType == null) throw new ArgumentNullException("ancestorType");
			while (obj != null) {
				if (ancestorType.IsInstanceOfType(obj))
					return obj;
				obj = GetParent(obj);
			}
			return null;
		}

		private static DependencyObject GetParent(DependencyObject obj) {
			if ((obj is Visual) || (obj is Visual3D))
				return VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj);
			FrameworkContentElement contentElement = obj as FrameworkContentElement;
			if (contentElement != null)
				return contentElement.Parent;
			return LogicalTreeHelper.GetParent(obj);
		}
	}
}
