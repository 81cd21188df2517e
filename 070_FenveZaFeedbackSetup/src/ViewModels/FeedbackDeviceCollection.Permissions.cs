using FenveZa.Mechanical.Feedback;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public partial class FeedbackDeviceCollection
    {
        /// <summary>
        /// Whether an interface may take an encoder type: "no feedback" always, another type when the interface
        /// supports it (the tree gives no further rule between interfaces; chosen).
        /// </summary>
        private bool FeedbackIsPermittedOnInterface(EncoderType type, PositionInterfaceViewModel @interface)
        {
            if (type == EncoderType.None)
            {
                return true;
            }

            return @interface.SupportsFeedbackType(type);
        }
    }
}
