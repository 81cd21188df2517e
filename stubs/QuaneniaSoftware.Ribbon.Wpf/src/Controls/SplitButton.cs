// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a split button
// (a button part and a drop-down part): the stand-in's popup button, with only the button part. A click runs its Command
// and raises Click (instead of opening the popup); opening the popup shows the popup content.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls")]

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>Arguments of a ribbon control's Click.</summary>
	public class ExecuteRoutedEventArgs : RoutedEventArgs {
	}

	/// <summary>A button with a drop-down part.</summary>
	public class SplitButton : PopupButton {

		public string Label {
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		/// <summary>True when the pointer is over the button part rather than the drop-down arrow (here there is only the button part).</summary>
		public bool IsButtonHighlighted { get; set; } = true;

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
