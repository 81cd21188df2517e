/*
 * Runs a list of transfer jobs strictly in order and starts the next only when the previous one
 * counts as done. It stops at the first job that fails or is cancelled. Job events are passed to
 * the window's dispatcher before any UI is touched. The title shows the overall percent across all
 * jobs and the bar shows the current job's; once finished, the button turns from Cancel into Close
 * and the window may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FenveZa.Connect.Views.KeypadTool.Strings;
using FenveZa.Parameters.Values;
using FenveZa.Transfers;

namespace FenveZa.Connect.Views.KeypadTool.Dialogs
{
    /// <summary>
    /// Runs the keypad's transfer jobs one after another, showing each one's progress, and reports how they ended.
    /// It cannot be closed while a job runs; Cancel asks before stopping the running job.
    /// </summary>
    public partial class TransferDialog : Window
    {
        private readonly List<ITransferJob> _jobs;
        private readonly Dictionary<ITransferJob, int> _progress = new Dictionary<ITransferJob, int>();
        private int _current = -1;
        private bool _finished;

        public TransferDialog(IEnumerable<ITransferJob> jobs)
        {
            InitializeComponent();
            _jobs = jobs.ToList();
            JobList.ItemsSource = _jobs.Select(job => job.Title).ToList();
            CancelOrCloseButton.Content = SR.DownloadDialogCancelText;
        }

        /// <summary>
        /// A keypad restarts once it has taken a file, so a job that sent all its data and then timed out waiting
        /// for the keypad's answer is taken as done.
        /// </summary>
        public bool IgnorePostDownloadTimeout { get; set; }

        /// <summary>The jobs erase a language rather than program one.</summary>
        public bool IsEraseJob { get; set; }

        public void ShowDialogAndStart()
        {
            Owner = Application.Current?.MainWindow;
            Title = string.Format(SR.DownloadDialogTitle, 0);
            // ShowDialog blocks until the window closes, so the first job is started from the
            // Loaded handler instead of after the call.
            Loaded += (sender, e) => StartNext();
            ShowDialog();
        }

        private void StartNext()
        {
            _current++;
            if (_current >= _jobs.Count)
            {
                Finish(IsEraseJob ? SR.PostEraseMessage : SR.PostprogramMessage);
                return;
            }
            ITransferJob job = _jobs[_current];
            JobProgress.Value = 0;
            // Seeding the job's entry keeps the lookup in Ended from failing on a missing key when
            // no progress event arrived.
            _progress[job] = 0;
            // Handlers are attached before Start so no early event is missed. A job that fails to
            // start is ended at once, and unless it counts as done, that finishes the dialog.
            job.ProgressChanged += Job_ProgressChanged;
            job.TransferCompleted += Job_TransferCompleted;
            if (!job.Start())
            {
                Ended(job);
            }
        }

        private void Job_ProgressChanged(object sender, FenveZa.Connection.TransferProgressEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _progress[(ITransferJob)sender] = e.Progress;
                JobProgress.Value = e.Progress;
                // Overall percent: for example, the second of four jobs at 50 gives (100 + 50) / 4
                // = 37. Max keeps an empty list from dividing by zero.
                Title = string.Format(SR.DownloadDialogTitle, ((100 * _current) + e.Progress) / Math.Max(1, _jobs.Count));
            }));
        }

        private void Job_TransferCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => Ended((ITransferJob)sender)));
        }

        private void Ended(ITransferJob job)
        {
            job.ProgressChanged -= Job_ProgressChanged;
            job.TransferCompleted -= Job_TransferCompleted;
            // Completed, with or without warnings, counts as done. So does a timeout after all
            // data was sent, when timeouts are to be ignored.
            bool done = job.Result == TransferResult.Completed || job.Result == TransferResult.CompletedWithWarnings
                || (IgnorePostDownloadTimeout && job.StatusCode == ValueStatus.FailTimeout && _progress[job] >= 100);
            if (done)
            {
                StartNext();
            }
            else
            {
                // A failure ends the run, and the later jobs are never started.
                Finish(job.Result == TransferResult.Cancelled ? SR.ProgrammingCancelled : string.Format(SR.ProgrammingFailedWithDetail, job.StatusCode));
            }
        }

        private void Finish(string message)
        {
            _finished = true;
            StatusText.Text = message;
            CancelOrCloseButton.Content = SR.DownloadDialogCloseText;
        }

        private void CancelOrCloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (_finished)
            {
                Close();
            }
            else if (MessageBox.Show(this, SR.CancelTransferQuestion, Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // This only asks the running job to stop; the dialog stays open and unfinished
                // until Ended runs for it.
                _jobs[_current].Cancel();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_finished)
            {
                MessageBox.Show(this, SR.CannotCloseViewWhenDownloading, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                // Closing is refused until Finish has run, however the close was requested.
                e.Cancel = true;
            }
        }
    }
}
