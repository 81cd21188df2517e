using System.IO;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Transfers;

namespace FenveZa.Services.TransferManager.UI.ViewModels
{
    /// <summary>
    /// The advanced download's settings: whether one chosen parameter file goes to every drive instead of each project
    /// drive's own values, and what each drive does after the download (save, reset or nothing).
    /// </summary>
    public class AdvancedDownloadConfigViewModel : AdvancedTransferConfigViewModel
    {
        private readonly ITransferFileOpener _fileOpener;
        private readonly IParameterFileService _parameterFileService;
        private string _sourceParameterFilePath;
        private PostDownloadAction _postDownloadAction;
        private ICommand _browseCommand;

        public AdvancedDownloadConfigViewModel(ITransferFileOpener fileOpener, IParameterFileService parameterFileService)
        {
            _fileOpener = fileOpener;
            _parameterFileService = parameterFileService;
            Revalidate();
        }

        /// <summary>
        /// The parameter file downloaded to every drive when independent files are used.
        /// </summary>
        public string SourceParameterFilePath
        {
            get => _sourceParameterFilePath;
            set
            {
                _sourceParameterFilePath = value;
                Revalidate();
            }
        }

        public PostDownloadAction PostDownloadAction
        {
            get => _postDownloadAction;
            set
            {
                _postDownloadAction = value;
                RaisePropertyChanged(nameof(PostDownloadAction));
            }
        }

        /// <summary>
        /// Picks the source parameter file.
        /// </summary>
        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new DelegateCommand(() =>
        {
            string path = _fileOpener?.GetUserSelectedFile(TransferType.FileToPhysicalDevice);
            if (!string.IsNullOrEmpty(path))
            {
                SourceParameterFilePath = path;
            }
        }));

        public override string this[string columnName] =>
            columnName == nameof(SourceParameterFilePath) && !IsSourceValid() ? "Choose a parameter file that exists." : null;

        /// <summary>
        /// The chosen parameter file, loaded (legacy files converted), when independent files are used; null otherwise or
        /// when it cannot be loaded.
        /// </summary>
        public IParameterFile CreateSourceParameterFile()
        {
            return UsesIndependentParameterFiles && !IsPathEmpty(SourceParameterFilePath)
                ? _parameterFileService?.LoadParameterFile(SourceParameterFilePath, true)
                : null;
        }

        protected override void Revalidate()
        {
            IsValid = IsSourceValid();
            RaisePropertyChanged(nameof(SourceParameterFilePath));
        }

        private bool IsSourceValid()
        {
            return !UsesIndependentParameterFiles || (!IsPathEmpty(SourceParameterFilePath) && File.Exists(SourceParameterFilePath));
        }
    }
}
