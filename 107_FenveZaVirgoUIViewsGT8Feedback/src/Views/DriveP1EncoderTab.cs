/*
 * Two setup tabs exported as IEncoderSetupTab, one for each drive position interface. The factory
 * chooses a tab by calling IsAvailable, which matches the device Id exactly. Both tabs are titled
 * "Drive". Each tab creates its own DriveSetupTabContent on the first read of Content and returns
 * that same instance afterwards.
 */
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Views
{
    using FenveZa.Virgo.UI.Views.GT8.Feedback.FeedbackDevices;

    // Export this as a content item
    [Export(typeof(IEncoderSetupTab))]
    public class DriveP1EncoderTab : IEncoderSetupTab
    {
        /// <summary>
        /// Lazily constructed setup tab content
        /// </summary>
        private object _content;

        public object Content
        {
            get
            {
                // The null-coalescing assignment builds the content once per tab instance; later
                // reads return the stored object.
                return _content ?? (_content = new DriveSetupTabContent());
            }
        }

        public string TabTitle
        {
            get
            {
                return "Drive";
            }
        }

        public bool IsAvailable(FeedbackDevice feedbackDevice)
        {
            // A null device gives false, and the case-sensitive comparison must match the
            // "DRIVEP1" Id the factory assigns.
            return (feedbackDevice != null) && (feedbackDevice.Id == "DRIVEP1");
        }
    }

    // Export this as a content item
    [Export(typeof(IEncoderSetupTab))]
    public class DriveP2EncoderTab : IEncoderSetupTab
    {
        /// <summary>
        /// Lazily constructed setup tab content
        /// </summary>
        private object _content;

        public object Content
        {
            get
            {
                return _content ?? (_content = new DriveSetupTabContent());
            }
        }

        public string TabTitle
        {
            get
            {
                return "Drive";
            }
        }

        public bool IsAvailable(FeedbackDevice feedbackDevice)
        {
            // Same test as the P1 tab, keyed on the factory's "DRIVEP2" Id.
            return (feedbackDevice != null) && (feedbackDevice.Id == "DRIVEP2");
        }
    }
}
