// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the masked text box, shown here as a plain text box that tells of a text change before it stands.
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>A text box whose input follows a mask.</summary>
	public class MaskedTextBox : TextBox
	{
		public static readonly RoutedEvent TextChangingEvent = EventManager.RegisterRoutedEvent(
			nameof(TextChanging), RoutingStrategy.Bubble, typeof(System.EventHandler<StringPropertyChangingRoutedEventArgs>), typeof(MaskedTextBox));

		private string _text = string.Empty;

		/// <summary>Raised as the text changes; a handler may alter the new text or cancel the change.</summary>
		public event System.EventHandler<StringPropertyChangingRoutedEventArgs> TextChanging
		{
			add { AddHandler(TextChangingEvent, value); }
			remove { RemoveHandler(TextChangingEvent, value); }
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			if (Text != _text)
			{
				var changing = new StringPropertyChangingRoutedEventArgs(TextChangingEvent, _text, Text);
				RaiseEvent(changing);
				_text = changing.Cancel ? _text : changing.NewValue ?? string.Empty;
				if (Text != _text)
				{
					// Setting the text moves the caret to the start; it stays where the typing left it.
					int caret = CaretIndex;
					Text = _text;
					CaretIndex = System.Math.Min(caret, _text.Length);
					return;
				}
			}

			base.OnTextChanged(e);
		}
	}
}
