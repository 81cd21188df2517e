using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.TransferManager.UI.Strings;
using System;
using System.Linq.Expressions;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    /// <summary>
    /// Snapshot of one progress report for display; a reported progress of -1 means the total is
    /// unknown.
    /// </summary>
    public class TransferItemProgress
    {
        internal TransferItemProgress()
        {
            IsProgressIndeterminate = true;
            Progress = 0;
            ProgressText = string.Empty;
        }
        internal TransferItemProgress(Connection.TransferProgressEventArgs e)
        {
            IsProgressIndeterminate = e.Progress == -1;
            ProgressState = e.ProgressState;

            // Without a percentage, the text shows the bytes transferred so far and the bar stays
            // at zero.
            if (IsProgressIndeterminate)
            {
                Progress = 0;
                ProgressText = string.Format(SR.BytesTransferred, e.BytesTransferred);
            }
            else
            {
                ProgressText = e.Progress.ToString() + "%";
                Progress = e.Progress;
            }
        }

        public int Progress { get; private set; }
        public string ProgressText { get; private set; }
        public bool IsProgressIndeterminate { get; private set; }
        public Connection.TransferProgressState ProgressState { get; private set; }
    }
    /// <summary>
    /// Display state for one item: text, an optional icon, and progress when no icon is used.
    /// </summary>
    public class TransferItemStatus : ViewModelBase
    {
        private Advanced.TransferItemProgress _transferItemProgress;
        private readonly string _statusText;
        private readonly Uri _statusIcon;

        /// <summary>
        /// Constructor for when the only status should be a text display (no progress bar visible).
        /// </summary>
        /// <param name="statusText"></param>
        internal TransferItemStatus(string statusText)
        {
            this._statusText = statusText;
            this._transferItemProgress = new TransferItemProgress();
        }

        /// <summary>
        /// Constructor specifying both the displayed text and an icon to use along with it.
        /// </summary>
        /// <param name="statusText">The displayed text.</param>
        /// <param name="iconName">The name of the icon to use, which must be a valid file in the application.</param>
        internal TransferItemStatus(string statusText, string iconName)
        {
            this._statusText = statusText;

            // Link to the embedded image in this assembly.
            string relativePath = "Images/" + iconName;
            var uri = PackUriHelper.CreateAssemblyRelativeUri(relativePath);

            this._statusIcon = uri;
            // Icon statuses carry no progress until UpdateProgress is called.
            this._transferItemProgress = null;
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
        }

        public Uri StatusIcon
        {
            get
            {
                return _statusIcon;
            }
        }

        public TransferItemProgress TransferItemProgress
        {
            get
            {
                return _transferItemProgress;
            }

            private set
            {
                _transferItemProgress = value;
                this.RaisePropertyChanged(() => this.TransferItemProgress);
            }
        }

        internal void UpdateProgress(Connection.TransferProgressEventArgs e)
        {
            // A new snapshot per report, so the setter always raises the change notification.
            this.TransferItemProgress = new TransferItemProgress(e);
        }
    }
}
