// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the base of
// ribbon buttons, giving the IsChecked property callers bind to, and a plain WPF look for its buttons.
using System;
using System.Windows;
using System.Windows.Controls;
using WpfToggleButton = System.Windows.Controls.Primitives.ToggleButton;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives {

	/// <summary>Base of ribbon buttons and check boxes.</summary>
	public abstract class ButtonBase : ControlBase {

		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register("IsChecked", typeof(bool), typeof(ButtonBase),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>Called when the button is clicked; nothing happens here.</summary>
		protected virtual void OnClick() {
		}

		/// <summary>
		/// The look of a stand-in button: a plain WPF button of the given type showing the Label; a WPF toggle
		/// button or check box shows and toggles IsChecked. A click calls OnClick.
		/// </summary>
		protected static ControlTemplate CreateTemplate(Type wpfButtonType) {
			var button = new FrameworkElementFactory(wpfButtonType);
			button.SetValue(ContentControl.ContentProperty, new TemplateBindingExtension(LabelProperty));
			if (typeof(WpfToggleButton).IsAssignableFrom(wpfButtonType)) {
				button.SetBinding(WpfToggleButton.IsCheckedProperty, new Binding { Path = new PropertyPath(IsCheckedProperty),
					RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
			}
			button.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
				((ButtonBase)((FrameworkElement)s).TemplatedParent).OnClick()));
			return new ControlTemplate(typeof(ButtonBase)) { VisualTree = button };
		}
	}
}
