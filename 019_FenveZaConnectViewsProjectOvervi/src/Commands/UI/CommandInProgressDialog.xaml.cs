/*
 * Shows a modal message for a fixed number of seconds and then closes itself. The constructor
 * binds the title and description, starts a one-second DispatcherTimer once the content renders,
 * and blocks in ShowDialog. Each tick counts up until the open period is reached.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands.UI
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using FenveZa.Connect.Views.ProjectOverview.Strings;

    /// <summary>
    /// Interaction logic for CommandInProgressDialog.xaml
    /// </summary>
    public partial class CommandInProgressDialog
    {
        /// <summary>
        /// Seconds used when a caller passes no period.
        /// </summary>
        private const int DefaultDialogOpenPeriod = 5;

        private DispatcherTimer _timer;

        private int _count;

        private readonly int _dialogOpenPeriod;

        public string TitleString { get; }

        public string DescriptionString { get; }

        public CommandInProgressDialog(string descriptionString, string titleString, int noOfSecondsOpen = DefaultDialogOpenPeriod)
        {
            this.DescriptionString = descriptionString;
            this.TitleString = titleString;
            this._dialogOpenPeriod = noOfSecondsOpen;
            this.InitializeComponent();
            this.DataContext = this;
            this.Owner = System.Windows.Application.Current.MainWindow;
            this._timer = new DispatcherTimer();
            this._timer.Interval = new TimeSpan(0, 0, 1);
            this._timer.Tick += this.OnTimerTick;
            this._count = 0;
            // Starting the timer on ContentRendered keeps the countdown from running before the
            // window has first rendered.
            this.ContentRendered += (o, e) => { this._timer.Start(); };
            this.ShowDialog();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // With a period of 1, the first tick closes the window about one second after
            // rendering. A period of 0 or less also closes on the first tick.
            if (++_count >= this._dialogOpenPeriod)
            {
                this._timer.Tick -= this.OnTimerTick;
                this._timer.Stop();
                this._timer = null;
                this.Close();
            }
        }
    }
}
