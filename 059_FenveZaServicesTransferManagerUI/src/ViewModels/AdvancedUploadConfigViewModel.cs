using System.IO;

namespace FenveZa.Services.TransferManager.UI.ViewModels
{
    /// <summary>
    /// The advanced upload's settings: whether each drive's values go to a parameter file of its own (with the name given
    /// here, under the drive) instead of into the project drive.
    /// </summary>
    public class AdvancedUploadConfigViewModel : AdvancedTransferConfigViewModel
    {
        private string _targetParameterFileName;

        public AdvancedUploadConfigViewModel()
        {
            Revalidate();
        }

        /// <summary>
        /// The name of the file each drive's values are uploaded into; its extension becomes the parameter file's.
        /// </summary>
        public string TargetParameterFileName
        {
            get => _targetParameterFileName;
            set
            {
                _targetParameterFileName = value;
                Revalidate();
            }
        }

        public override string this[string columnName] =>
            columnName == nameof(TargetParameterFileName) && !IsTargetValid() ? "Enter a valid file name." : null;

        protected override void Revalidate()
        {
            IsValid = IsTargetValid();
            RaisePropertyChanged(nameof(TargetParameterFileName));
        }

        /// <summary>
        /// A file name is needed only for independent files, and it must be a plain name.
        /// </summary>
        private bool IsTargetValid()
        {
            return !UsesIndependentParameterFiles ||
                   (!IsPathEmpty(TargetParameterFileName) && TargetParameterFileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        }
    }
}
