/*
 * Shows a status message as a toast. Display makes the control visible, sets the text and picks a
 * background and icon by severity. It then runs a storyboard that holds the grid fully opaque for
 * the persist time and fades it out over 500 ms. When the newest storyboard completes, the control
 * collapses. DisplayNotification is the fixed 3000 ms form, so such a message lasts about 3.5
 * seconds in all.
 */
using FenveZa.Setup.Resources.Common.Images;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.Setup.Services.Notifications;
using System.Windows.Media.Animation;

namespace FenveZa.Setup.Controls
{
    /// <summary>
    /// Interaction logic for NotificationDisplay.xaml
    /// </summary>
    public partial class NotificationDisplay : UserControl, INotificationDisplay
    {
        /// <summary>
        /// Set on each FadeControl call so that the Completed handler can tell whether its
        /// storyboard is still the newest.
        /// </summary>
        private Storyboard activeStoryBoard;

        public NotificationDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Display the message.
        /// </summary>
        public void Display(string status, NotificationType type, int persistTime)
        {
            Visibility = Visibility.Visible;
            labelStatusMessage.Content = status;
            SetMessageSeverity(type);
            FadeControl(persistTime);
        }

        /// <summary>
        /// Set notification severity to one of: Critical, Caution, Error, Info.
        /// </summary>
        /// <param name="type">Severity.</param>
        private void SetMessageSeverity(NotificationType type)
        {
            // A type outside these four cases keeps the previous background and icon.
            switch (type)
            {
                case NotificationType.Critical:
                    {
                        gridAllControls.Background = new SolidColorBrush(Colors.LightGray);
                        severityIcon.Source = CommonImageToSourceConverter.ToImageSource(CommonImages.Error);
                    }
                    break;

                case NotificationType.Info:
                    {
                        gridAllControls.Background = new SolidColorBrush(Colors.WhiteSmoke);
                        severityIcon.Source = CommonImageToSourceConverter.ToImageSource(CommonImages.Info);
                    }
                    break;

                case NotificationType.Caution:
                    {
                        gridAllControls.Background = new SolidColorBrush(Colors.LightYellow);
                        severityIcon.Source = CommonImageToSourceConverter.ToImageSource(CommonImages.Warning);
                    }
                    break;

                case NotificationType.Error:
                    {
                        gridAllControls.Background =
                            new SolidColorBrush(Color.FromRgb(196, 110, 110));
                        severityIcon.Source = CommonImageToSourceConverter.ToImageSource(CommonImages.Cross);
                    }
                    break;
            }
        }

        /// <summary>
        /// Make the control fade out after so many milliseconds.
        /// </summary>
        /// <param name="persistTime">Milliseconds to wait until fade.</param>
        private void FadeControl(int persistTime)
        {
            // make the Toast fade after a few seconds
            var storyBoard = new Storyboard();
            activeStoryBoard = storyBoard;
            storyBoard.Completed += (sender, e) =>
            {
                // Stops an older notification's storyboard from collapsing a newer message that is
                // still showing.
                if (activeStoryBoard == storyBoard)
                    FadeControl_Completed(sender, e);
            };
            // With persistTime 3000, the grid is held opaque from 0 to 3000 ms and fades from 3000
            // to 3500 ms, and then Completed fires.
            var displayTime = new Duration(TimeSpan.FromMilliseconds(persistTime));
            var fadeDuration = new Duration(TimeSpan.FromMilliseconds(500));
            storyBoard.Children.Add(ConfigureDisplayAnimation(displayTime));
            storyBoard.Children.Add(ConfigureFadeOutAnimation(fadeDuration, displayTime));
            // Begin with this control resolves the target name in its name scope. The new
            // storyboard replaces any earlier one animating the same Opacity.
            storyBoard.Begin(this);
        }

        /// <summary>
        /// Reset the visibility after the animation is completed.
        /// </summary>
        private void FadeControl_Completed(object sender, EventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Configure a DoubleAnimation to keep the notification visible for the specified time.
        /// </summary>
        /// <param name="displayTime">Time to wait before fade-out.</param>
        /// <returns>DoubleAnimation that waits.</returns>
        private static DoubleAnimation ConfigureDisplayAnimation(Duration displayTime)
        {
            // From and To are both 1, so this only keeps the grid opaque for the display time. It
            // also restores full opacity at once when a previous fade left it at 0.
            var return_animation = new DoubleAnimation
            {
                From = 1.0,
                To = 1.0,
                Duration = displayTime
            };
            Storyboard.SetTargetName(return_animation, "gridAllControls");
            Storyboard.SetTargetProperty(return_animation, new PropertyPath("Opacity", 1));
            return return_animation;
        }

        /// <summary>
        /// Configure a DoubleAnimation that fades out from 100% to 0 in a specified duration.
        /// </summary>
        /// <returns>Fade out animation.</returns>
        private DoubleAnimation ConfigureFadeOutAnimation(Duration fadeDuration, Duration delayTime)
        {
            // BeginTime equal to the display time starts the fade just as the hold ends.
            var animation = new DoubleAnimation
            {
                From = 1.0,
                To = 0.0,
                Duration = fadeDuration,
                BeginTime = delayTime.TimeSpan
            };
            // Uses the grid's Name while the hold animation uses the literal name, so both must
            // refer to the same element.
            Storyboard.SetTargetName(animation, gridAllControls.Name);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity", 0));
            return animation;
        }

        public bool OpacityVisible()
        {
            // Reads the animated Opacity, so this is true while the message is shown or fading. It
            // is false once the fade reaches 0, which the storyboard holds after it ends.
            if (gridAllControls.Opacity > 0)
                return true;
            else
                return false;
        }

        public void DisplayNotification(string message, NotificationType type)
        {
            Display(message, type, 3000);
        }
    }
}
