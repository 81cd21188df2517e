using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
	/// <summary>
	/// Holds the caller for a fixed time while a modal window tells the user what is being waited for
	/// (a drive or option module resetting during a firmware transfer).
	/// </summary>
	public static class BlockingWaitDialog
	{
		public static void Block(uint milliseconds, string message = null)
		{
			var app = System.Windows.Application.Current;
			if (app == null)
			{
				Thread.Sleep((int)milliseconds);
				return;
			}

			app.Dispatcher.Invoke(() =>
			{
				var window = new Window
				{
					Content = new TextBlock { Text = message ?? string.Empty, Margin = new Thickness(20) },
					SizeToContent = SizeToContent.WidthAndHeight,
					ResizeMode = ResizeMode.NoResize,
					WindowStyle = WindowStyle.ToolWindow,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Owner = app.MainWindow
				};
				var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
				timer.Tick += (s, e) =>
				{
					timer.Stop();
					window.Close();
				};
				timer.Start();
				window.ShowDialog();
			});
		}
	}
}
