using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    /// <summary>
    /// Handles the information message display logic.
    /// </summary>
    internal sealed class EncoderNoteViewModel : ViewModelBase
    {
        #region private-fields

        /// <summary>
        /// <see cref="EncoderMainViewModel"/>.
        /// </summary>
        private readonly EncoderMainViewModel _mainViewModel;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderNoteViewModel"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public EncoderNoteViewModel(EncoderMainViewModel viewModel)
        {
            // Keeps a reference to the owning main view model. This type holds no other state and
            // raises no change notifications.
            _mainViewModel = viewModel;
        }

        #endregion
    }
}
