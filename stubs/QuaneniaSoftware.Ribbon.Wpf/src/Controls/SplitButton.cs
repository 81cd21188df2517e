// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a split button
// (a button part and a drop-down part), shown as a plain WPF button with its label and a WPF popup below it. The stand-in
// has only the button part: a click runs its Command and raises Click, and opening the popup shows the popup content.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls")]

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>Arguments of a ribbon control's Click.</summary>
	public class ExecuteRoutedEventArgs : RoutedEventArgs {
	}

	/// <summary>A button with a drop-down part.</summary>
	public class SplitButton : Primitives.ButtonBase {

		private readonly Popup _popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };
		private object _popupContent;

		public SplitButton() {
			Template = CreateTemplate(typeof(System.Windows.Controls.Button));
			_popup.PlacementTarget = this;
		}

		public string Label {
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		/// <summary>True when the pointer is over the button part rather than the drop-down arrow (here there is only the button part).</summary>
		public bool IsButtonHighlighted { get; set; } = true;

		/// <summary>Only an element is shown.</summary>
		public bool IsPopupOpen {
			get { return _popup.IsOpen; }
			set { _popup.IsOpen = value && _popup.Child != null; }
		}

		/// <summary>The image shown when the button is large.</summary>
		public System.Windows.Media.ImageSource ImageSourceLarge { get; set; }

		/// <summary>What the drop-down part shows (a Menu of buttons).</summary>
		public object PopupContent {
			get { return _popupContent; }
			set {
				_popupContent = value;
				_popup.Child = value as UIElement;
			}
		}

		public bool AutoDisableWhenPopupContentIsDisabled { get; set; }

		/// <summary>The command of the button part.</summary>
		public System.Windows.Input.ICommand Command { get; set; }

		public object CommandParameter { get; set; }

		public event EventHandler<ExecuteRoutedEventArgs> Click;

		protected override void OnClick() {
			if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
			Click?.Invoke(this, new ExecuteRoutedEventArgs());
		}
	}
}
