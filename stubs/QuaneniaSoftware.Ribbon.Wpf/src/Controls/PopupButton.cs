// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon button
// that drops down its popup content, shown as a plain WPF button with its label and a WPF popup below it.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A button whose click opens its popup content.</summary>
	public class PopupButton : Primitives.ButtonBase {

		private readonly Popup _popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };
		private object _popupContent;

		public PopupButton() {
			Template = CreateTemplate(typeof(System.Windows.Controls.Button));
			_popup.PlacementTarget = this;
			// The popup is the button's logical child, so its content takes the button's data context.
			AddLogicalChild(_popup);
		}

		public ImageSource ImageSourceLarge { get; set; }

		/// <summary>What the popup shows (a Menu of buttons); only an element is shown.</summary>
		public object PopupContent {
			get { return _popupContent; }
			set {
				_popupContent = value;
				_popup.Child = value as UIElement;
			}
		}

		/// <summary>Whether the popup is shown; only an element is shown.</summary>
		public bool IsPopupOpen {
			get { return _popup.IsOpen; }
			set { _popup.IsOpen = value && _popup.Child != null; }
		}

		protected override void OnClick() {
			IsPopupOpen = true;
		}
	}
}
