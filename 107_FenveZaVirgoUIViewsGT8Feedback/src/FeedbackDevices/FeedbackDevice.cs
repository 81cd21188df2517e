using System;
using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.FeedbackDevices
{
    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    /// <summary>
    /// Structure to contain an encoder configuration available to a drive.  Each encoder can use a single positional
    /// interface for feedback and requires its own user interface to reconfigure it.
    /// </summary>
    public class FeedbackDevice : VisualStructure
    {
        /// <summary>
        /// Each device has a single position interface and takes the shared feedback device
        /// tooltip.
        /// </summary>
        public FeedbackDevice(string id, PositionInterfaceViewModel positionInterface, string text, Uri imageUri)
        {
            Id = id;
            Interface = positionInterface;
            base.Text = text;
            base.ImageUri = imageUri;
            base.ToolTip = Strings.FeedbackDeviceToolTip;
        }

        /// <summary>
        /// Chains to the four-argument constructor; only Description adds anything after it.
        /// </summary>
        public FeedbackDevice(string id, PositionInterfaceViewModel positionInterface, string text, Uri imageUri, string description)
            : this(id, positionInterface, text, imageUri)
        {
            Id = id;
            Interface = positionInterface;
            base.Text = text;
            base.ImageUri = imageUri;
            base.ToolTip = Strings.FeedbackDeviceToolTip;
            Description = description;
        }

        public string Id { get; private set; }

        public string Description { get; private set; }

        public PositionInterfaceViewModel Interface { get; private set; }

        /// <summary>
        /// Stays null when no exported setup tab accepts the device.
        /// </summary>
        public IEncoderSetupTab SetupUI { get; set; }
    }
}
