/*
 * Supplies the fixed "Custom" entry for an encoder selection list. It is an encoder view model
 * built with null constructor arguments, is marked compatible, and takes both its Model and its
 * display text from the localized Custom string.
 */
namespace FenveZa.FeedbackSetup.ViewModels
{
    using FenveZa.DeviceSelectionControls.ViewModels;
    using FenveZa.FeedbackSetup.Strings;

    public class CustomSelectionItemViewModel : EncoderViewModel, ISpecialPurposeSelectionViewModel
    {
        /// <inheritdoc />
        public override string Model
        {
            get
            {
                return this.ToString();
            }
        }

        public SpecialPurpose Purpose => SpecialPurpose.Custom;

        public CustomSelectionItemViewModel()
            : base(null, null, null)
        {
            this.Compatible = true;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return SR.Custom;
        }
    }
}
