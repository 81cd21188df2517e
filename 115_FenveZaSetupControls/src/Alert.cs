using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls
{
    /// <summary>
    /// A status line: a message of some kind (in progress, information, warning, success, error).
    /// The message is shown as the control's content.
    /// </summary>
    public class Alert : ContentControl
    {
        public enum AlertKind
        {
            Info,
            InProgress,
            Success,
            Warning,
            Error
        }

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register("Kind", typeof(AlertKind),
            typeof(Alert), new PropertyMetadata(AlertKind.Info));

        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register("MessageText", typeof(string),
            typeof(Alert), new PropertyMetadata(null, (d, e) => ((Alert)d).Content = e.NewValue));

        public AlertKind Kind
        {
            get { return (AlertKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
    }
}
