// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// the themed message box, shown here as the plain WPF message box.
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls {

	/// <summary>A message box drawn in the application theme.</summary>
	public static class ThemedMessageBox {

		public static MessageBoxResult Show(string messageBoxText) {
			return MessageBox.Show(messageBoxText);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) {
			return MessageBox.Show(messageBoxText, caption, button);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) {
			return MessageBox.Show(messageBoxText, caption, button, icon);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) {
			return (owner != null)
				? MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult)
				: MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
		}
	}
}
