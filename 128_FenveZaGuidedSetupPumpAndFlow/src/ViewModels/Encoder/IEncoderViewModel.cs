using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder
{
    /// <summary>
    /// One encoder entry on the encoder page; notifies binding when its properties change.
    /// </summary>
    public interface IEncoderViewModel : INotifyPropertyChanged
    {
        IContextHelpService ContextHelpService { get; }

        /// <summary>
        /// Gives the drive port position, used to order and name encoder entries.
        /// </summary>
        EncoderDrivePortOrder EncoderDrivePortOrder { get; }

        string FullName { get; }

        /// <summary>
        /// Encoder entries can be hidden, for instance for an unused port, instead of removed.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets the encoder type content view model.
        /// </summary>
        /// <value>The content.</value>
        IParameterContentViewModel EncoderTypeContentViewModel { get; }

        /// <summary>
        /// Gets the feedback location content view model.
        /// </summary>
        /// <value>The content.</value>
        IParameterContentViewModel FeedbackLocationContentViewModel { get; }
    }
}
