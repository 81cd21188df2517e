/*
 * Shows a modal message window and reports which button closed it. The constructor fills in the
 * text and caption, shows the buttons that the MessageBoxButton choice calls for, marks the
 * default and cancel buttons, and sets a system icon image. All the static Show overloads funnel
 * into the one that takes an owner and details, which also places the window. _result starts as
 * the default result, and each button click overwrites it from that button's Tag before closing,
 * so the instance Show returns whatever it holds once ShowDialog ends.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace FenveZa.UICommon.WPFCustomControls.MessageBox
{
    /// <summary>
    /// The program's own message box: the texts, buttons and icon of the system one, plus a details
    /// section and settable Yes/No button texts. Closing it without a button gives the default
    /// result.
    /// </summary>
    public partial class MessageBox : Window
    {
        /// <summary>
        /// The answer that Show returns: the default result until a button is clicked, then that
        /// button's Tag value.
        /// </summary>
        private MessageBoxResult _result;

        public MessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            InitializeComponent();

            Title = caption ?? string.Empty;
            _text.Text = messageBoxText ?? string.Empty;
            _result = defaultResult;

            // OK shows only OK, OKCancel adds Cancel, YesNo shows Yes and No, and YesNoCancel adds
            // Cancel to those; with YesNo no Cancel button is visible.
            _ok.Visibility = button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel ? Visibility.Visible : Visibility.Collapsed;
            _yes.Visibility = _no.Visibility = button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            _cancel.Visibility = button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            foreach (var b in new[] { _yes, _no, _ok, _cancel })
            {
                // Each button's Tag must be a MessageBoxResult or the cast throws. A default
                // result that matches no button, such as None, leaves no default button.
                b.IsDefault = (MessageBoxResult)b.Tag == defaultResult;
            }
            _cancel.IsCancel = true;

            _image.Source = GetIcon(icon);
            // No icon (None or an unmatched image) collapses the image so that it takes no space.
            _image.Visibility = _image.Source == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public string Details
        {
            get { return _detailsText.Text; }
            set
            {
                _detailsText.Text = value;
                // Null or empty details hide the details section entirely.
                _details.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool ShowDetailsExpanded
        {
            get { return _details.IsExpanded; }
            set { _details.IsExpanded = value; }
        }

        public string YesButtonText
        {
            get { return _yes.Content as string; }
            set { _yes.Content = value; }
        }

        public string NoButtonText
        {
            get { return _no.Content as string; }
            set { _no.Content = value; }
        }

        /// <summary>
        /// Shows the box modally and returns the button chosen.
        /// </summary>
        public new MessageBoxResult Show()
        {
            // Blocks until the window closes; the dialog's own bool result is ignored and _result
            // is returned instead.
            ShowDialog();
            return _result;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            // No owner, no details, an OK button only, no icon and a default of None, so closing
            // the window without a button returns None.
            return Show(null, messageBoxText, caption, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
                                            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return Show(null, messageBoxText, caption, null, button, icon, defaultResult);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button,
                                            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return Show(owner, messageBoxText, caption, null, button, icon, defaultResult);
        }

        /// <summary>
        /// The exception's message stands in for a missing text; the exception itself is the details.
        /// </summary>
        public static MessageBoxResult Show(Exception ex, string messageBoxText, string caption, MessageBoxButton button,
                                            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            // With ex null and no text, the text stays null and the constructor turns it into an
            // empty string. The details are ex.ToString(), which includes the stack trace.
            return Show(null, messageBoxText ?? ex?.Message, caption, ex?.ToString(), button, icon, defaultResult);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string details,
                                            MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var box = new MessageBox(messageBoxText, caption, button, icon, defaultResult) { Details = details };
            // An owner that is not loaded yet is not used; the box is centred on the screen
            // instead.
            if (owner != null && owner.IsLoaded)
            {
                box.Owner = owner;
            }
            else
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return box.Show();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose Tag is a MessageBoxResult; that value becomes the
            // result before the window closes.
            _result = (MessageBoxResult)((Button)sender).Tag;
            Close();
        }

        private static BitmapSource GetIcon(MessageBoxImage image)
        {
            // Only four MessageBoxImage names are matched, but the other names share their values
            // (Error and Stop with Hand, Warning with Exclamation, Information with Asterisk), so
            // those map too; None gives null.
            Icon icon;
            switch (image)
            {
                case MessageBoxImage.Hand: icon = SystemIcons.Hand; break;
                case MessageBoxImage.Question: icon = SystemIcons.Question; break;
                case MessageBoxImage.Exclamation: icon = SystemIcons.Exclamation; break;
                case MessageBoxImage.Asterisk: icon = SystemIcons.Asterisk; break;
                default: return null;
            }
            // Converts the system icon's handle into a WPF bitmap at the icon's own size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
