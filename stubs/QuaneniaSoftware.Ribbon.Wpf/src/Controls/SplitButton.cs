// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a split button
// (a button part and a drop-down part); the Click event carries ExecuteRoutedEventArgs. Nothing raises it here.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls")]

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>Arguments of a ribbon control's Click.</summary>
	public class ExecuteRoutedEventArgs : RoutedEventArgs {
	}

	/// <summary>A button with a drop-down part.</summary>
	public class SplitButton : Primitives.ButtonBase {

		public string Label {
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		/// <summary>True when the pointer is over the button part rather than the drop-down arrow.</summary>
		public bool IsButtonHighlighted { get; set; }

		public bool IsPopupOpen { get; set; }

		/// <summary>The image shown when the button is large.</summary>
		public System.Windows.Media.ImageSource ImageSourceLarge { get; set; }

		/// <summary>What the drop-down part shows (a Menu of buttons).</summary>
		public object PopupContent { get; set; }

		public bool AutoDisableWhenPopupContentIsDisabled { get; set; }

		/// <summary>The command of the button part.</summary>
		public System.Windows.Input.ICommand Command { get; set; }

		public object CommandParameter { get; set; }

		public event EventHandler<ExecuteRoutedEventArgs> Click;
	}
}
