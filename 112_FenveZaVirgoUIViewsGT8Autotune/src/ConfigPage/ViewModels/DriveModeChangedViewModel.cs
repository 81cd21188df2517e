using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels
{
    /// <summary>
    /// Represents the data for the drive mode changed page
    /// </summary>
    internal class DriveModeChangedViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveModeChangedViewModel" /> class
        /// </summary>
        public DriveModeChangedViewModel()
        {
            // The message is fixed when the page is created and is not changed afterwards by this
            // class.
            IconMessage = new IconMessageViewModel(IconType.InformationCircle, Strings.ConfigPage.DriveModeChangedMessage);
        }

        /// <summary>
        /// Gets the view model for the icon message
        /// </summary>
        public IconMessageViewModel IconMessage { get; private set; }
    }
}
