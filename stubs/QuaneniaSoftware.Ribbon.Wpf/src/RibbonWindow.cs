// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf): the themed ribbon window that dialogs
// derive from is a plain WPF window here. The XAML namespace is the one the project's dialogs use.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon")]

namespace QuaneniaSoftware.Windows.Controls.Ribbon {

	/// <summary>A window in the ribbon's style; here a plain window.</summary>
	public class RibbonWindow : Window {

		/// <summary>Whether the maximize button is offered; kept only as a value here.</summary>
		public bool CanMaximize { get; set; } = true;

		/// <summary>Whether the minimize button is offered; kept only as a value here.</summary>
		public bool CanMinimize { get; set; } = true;
	}
}
