using System.Windows;
using System.Windows.Input;

namespace FenveZa.Setup.Controls.Devices.Overlays
{
    /// <summary>
    /// Overlay over a setup step that may be passed: shows why and offers the command that moves on
    /// to the next step.
    /// </summary>
    public class PassSetupStepOverlay : CTOverlay
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(PassSetupStepOverlay), new PropertyMetadata(null, (d, e) => ((PassSetupStepOverlay)d).Content = e.NewValue));

        public static readonly DependencyProperty NextCommandProperty = DependencyProperty.Register("NextCommand", typeof(ICommand),
            typeof(PassSetupStepOverlay), new PropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand NextCommand
        {
            get { return (ICommand)GetValue(NextCommandProperty); }
            set { SetValue(NextCommandProperty, value); }
        }
    }
}
