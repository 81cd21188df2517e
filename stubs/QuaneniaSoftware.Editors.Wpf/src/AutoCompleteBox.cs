// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the auto-complete search box, shown here as a plain text box that raises TextChanged and Submitted.
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>The text and chosen item of an auto-complete box event.</summary>
	public class AutoCompleteBoxEventArgs : EventArgs
	{
		public AutoCompleteBoxEventArgs(string text, object item)
		{
			Text = text;
			Item = item;
		}

		public string Text { get; }

		public object Item { get; }
	}

	/// <summary>A search box with a drop-down list of matches.</summary>
	public class AutoCompleteBox : TextBox
	{
		public AutoCompleteBox()
		{
			ClearCommand = new ClearTextCommand(this);
			base.TextChanged += (s, e) => TextChanged?.Invoke(this, new AutoCompleteBoxEventArgs(Text, null));
			KeyDown += (s, e) =>
			{
				if (e.Key == Key.Enter)
					Submitted?.Invoke(this, new AutoCompleteBoxEventArgs(Text, null));
			};
		}

		public new event EventHandler<AutoCompleteBoxEventArgs> TextChanged;

		public event EventHandler<AutoCompleteBoxEventArgs> Submitted;

		public bool IsPopupOpen { get; set; }

		public ICommand ClearCommand { get; }

		private sealed class ClearTextCommand : ICommand
		{
			private readonly AutoCompleteBox _box;

			public ClearTextCommand(AutoCompleteBox box) { _box = box; }

			public event EventHandler CanExecuteChanged { add { } remove { } }

			public bool CanExecute(object parameter) => true;

			public void Execute(object parameter) => _box.Text = string.Empty;
		}
	}
}
