using FenveZa.ActivityShell.UI.VisualStructure;
using System;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    /// <summary>
    /// A selectable encoder device, tied to the position interface it is fitted on.
    /// </summary>
    public class FeedbackDevice : VisualStructure
    {
        public string Id { get; private set; }

        /// <summary>
        /// Null when the four-argument constructor is used.
        /// </summary>
        public string Description { get; private set; }

        public PositionInterfaceViewModel Interface { get; private set; }

        /// <summary>
        /// Settable after construction and not set by either constructor, so it starts as null.
        /// </summary>
        public IEncoderSetupTab SetupUI { get; set; }

        /// <summary><see cref="FeedbackDevice"/> constructor</summary>
        /// <param name="id"><see cref="FeedbackDevice.Id"/></param>
        /// <param name="pInterface"><see cref="FeedbackDevice.Interface"/></param>
        /// <param name="text"><see cref="FeedbackDevice.Text"/></param>
        /// <param name="imageUri"><see cref="FeedbackDevice.ImageUri"/></param>
        public FeedbackDevice(string id, PositionInterfaceViewModel pInterface, string text, Uri imageUri)
        {
            Id = id;
            Interface = pInterface;
            Text = text;
            ImageUri = imageUri;
            // The tooltip is built once here; assigning Text later leaves it stale.
            ToolTip = Strings.SR.FeedbackDeviceToolTip + text;
        }

        /// <summary><see cref="FeedbackDevice"/> constructor</summary>
        /// <param name="id"><see cref="FeedbackDevice.Id"/></param>
        /// <param name="pInterface"><see cref="FeedbackDevice.Interface"/></param>
        /// <param name="text"><see cref="FeedbackDevice.Text"/></param>
        /// <param name="imageUri"><see cref="FeedbackDevice.ImageUri"/></param>
        /// <param name="description">Additional comment about this device</param>
        public FeedbackDevice(string id, PositionInterfaceViewModel pInterface, string text, Uri imageUri, string description)
            : this(id, pInterface, text, imageUri)
        {
            Description = description;
        }
    }
}
