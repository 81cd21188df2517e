using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Workspaces.Controls
{
    /// <summary>
    /// A modal dialog that shows a message while an action runs in the background, and closes itself when the action
    /// ends; the dialog result is the action's result.
    /// </summary>
    public class ActionDialog : Window
    {
        private readonly Func<bool> _action;

        public ActionDialog(string text, Func<bool> action, string title)
        {
            _action = action;
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(16), MinWidth = 300 };
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(0, 12, 0, 0) });
            Content = panel;
            Loaded += OnLoaded;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            var result = false;
            try
            {
                result = await Task.Run(_action);
            }
            finally
            {
                DialogResult = result;
            }
        }
    }
}
