// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the base of
// ribbon controls, giving the Label property callers bind to.
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives {

	/// <summary>Base of ribbon controls.</summary>
	public abstract class ControlBase : Control {

		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof(string), typeof(ControlBase));
	}
}
