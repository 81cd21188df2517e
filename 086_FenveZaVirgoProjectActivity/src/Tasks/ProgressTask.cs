using System;
using System.Threading.Tasks;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

namespace FenveZa.Virgo.ProjectActivity.Tasks
{
    /// <summary>
    /// Represents a task to be executed wrapped in an <see cref="ProgressOverlayViewModel"/>.
    /// </summary>
    /// <remarks>
    /// Implementing classes need to impelement the three methods that are called after the various task operation phases:
    /// Before, Main phase, and After.
    /// </remarks>
    public abstract class ProgressTask
    {
        #region Events
        /// <summary>
        /// <para>Occurs when the task is completed.</para>
        /// </summary>
        public event EventHandler TaskCompleted;
        #endregion

        #region Fields (2)

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; it stays null if no IProgressOverlay
        /// export is available.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IProgressOverlay _progressOverlay;

        #endregion Fields

        #region Properties (4)

        /// <summary>
        /// Gets the title of the progress task.
        /// </summary>
        /// <value>The progress title.</value>
        public abstract string ProgressTitle { get; }

        /// <summary>
        /// Gets the subtitle of the progress task.
        /// </summary>
        /// <value>The progress subtitle.</value>
        public abstract string ProgressSubtitle { get; }

        /// <summary>
        /// Gets a value indicating whether the progress overlay is to be used for the duration of the Main task
        /// </summary>
        /// <value><c>true</c> if the progress overlay is being used; otherwise, <c>false</c>.</value>
        public virtual bool IsProgressOverlayUsed
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the progress overlay if it is being used.
        /// </summary>
        /// <value>The progress overlay.</value>
        protected IProgressOverlay ProgressOverlay
        {
            get { return _progressOverlay; }
        }

        /// <summary>
        /// Decides whether the overlay can be closed by the user once the task finishes; see
        /// UpdateOverlayManualClosure.
        /// </summary>
        public abstract CompletedClosureType CompletedClosure { get; }

        /// <summary>
        /// Only read for ManualOnError closure; derived tasks must set it before DoAfter completes
        /// for it to take effect.
        /// </summary>
        protected bool HasErrorMessages { get; set; }
        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressTask"/> class.
        /// </summary>
        protected ProgressTask()
        {
            // Imports are satisfied here, so derived constructors can use ProgressOverlay, but
            // base field initialisers cannot.
            FenveZa.Core.IoC.SatisfyImports(this);
        }

        #endregion Constructors

        #region Methods (4)

        /// <summary>
        /// Executes the progress task:
        /// <list type="bullet">
        /// <item><description>Displays the progress overlay</description></item>
        /// <item><description>Executes the DoBefore() method before the main task execution</description></item>
        /// <item><description>Executes the DoMain() method on a background thread</description></item>
        /// <item><description>Handles user cancellation that may occur during the Main task execution by executing DoCancel! method</description></item>
        /// <item><description>Executes the DoAfter() method and hides the progress overlay</description></item>
        /// </list>
        /// </summary>
        public void Execute()
        {
            if (IsProgressOverlayUsed)
            {
                ProgressOverlay.Start(ProgressTitle, ProgressSubtitle);
                // UpdateOverlayManualClosure touches ProgressOverlay without checking
                // IsProgressOverlayUsed, so the overlay import must exist even when a task opts
                // out.
                UpdateOverlayManualClosure();
            }
            DoBefore();

            //capture the current UI culture so that we can override the value in the background
            //thread with the value of the main UI thread.
            var currentUiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            Task task = new Task(() =>
            {
                
                // Pool threads are reused, so the culture is set on every run rather than only
                // once.
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentUiCulture;

                // A thread's Name can be set only once; setting it again throws, which matters on
                // reused pool threads.
                if (System.Threading.Thread.CurrentThread.Name == null)
                {
                    // Only set Thread Name if it wasn't already created
                    System.Threading.Thread.CurrentThread.Name = ProgressTitle + "_Main";
                }

                try
                {
                    Log.Trace("Running MainTask for " + ProgressTitle + " on Thread=" + System.Threading.Thread.CurrentThread.Name);

                    DoMain();

                    if (IsProgressOverlayUsed)
                    {
                        // Cancellation that DoMain ignores is still noticed here, so DoCancel runs
                        // even if DoMain returned normally.
                        ProgressOverlay.ThrowIfCancellationRequested();
                    }
                }
                // Do clean up if the Cancellation exception was thrown
                catch (OperationCanceledException)
                {
                    // Only OperationCanceledException is caught. Other exceptions fault the task;
                    // the continuation still runs DoAfter, then logs the exception and marks the
                    // task as having errors.
                    DoCancel();
                }
            });

            // The continuation is scheduled on the synchronization context captured at Execute, so
            // Execute must be called on the UI thread for DoAfter to run there.
            task.ContinueWith(t => 
            {
                Log.Trace("Running DoAfter for " + ProgressTitle + " on Thread=" + System.Threading.Thread.CurrentThread.Name);

                DoAfter();

                if (t.IsFaulted)
                {
                    Log.Error("MainTask for " + ProgressTitle + " failed: " + t.Exception);
                    HasErrorMessages = true;
                }

                // If any errors occurred, impose the manual clousure
                UpdateOverlayManualClosure();

                if (IsProgressOverlayUsed)
                {
                    ProgressOverlay.Stop();
                }

                if (TaskCompleted != null)
                {
                    // Raised last, after the overlay has stopped, so handlers see the task fully
                    // finished.
                    TaskCompleted(this, new EventArgs());
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Start is called after the continuation is attached, so the continuation cannot be
            // missed.
            task.Start();
        }

        private void UpdateOverlayManualClosure()
        {
            // The switch covers every closure type, and any value not listed is treated as
            // Automatic, meaning the overlay is not user closable.
            switch (CompletedClosure)
            {
                case CompletedClosureType.Automatic:
                    ProgressOverlay.IsManuallyClosable = false;
                    break;
                case CompletedClosureType.Manual:
                    ProgressOverlay.IsManuallyClosable = true;
                    break;
                case CompletedClosureType.ManualOnError:
                    ProgressOverlay.IsManuallyClosable = HasErrorMessages;
                    break;
                default:
                    ProgressOverlay.IsManuallyClosable = false;
                    break;
            }
        }

        /// <summary>
        /// This method gets called on the UI thread immediately before the task is executed. 
        /// </summary>
        public abstract void DoBefore();

        /// <summary>
        /// This method gets called after the DoBefore() method is finished and in the background. 
        /// </summary>
        public abstract void DoMain();

        /// <summary>
        /// This method is called after the DoMain() method is executed on the UI thread.
        /// </summary>
        public abstract void DoAfter();

        /// <summary>
        /// This method will be executed before the progress overlay hides only if the user cancels the Main Task.
        /// </summary>
        public abstract void DoCancel();
        #endregion Methods

        /// <summary>
        /// The Logger for this class.
        /// </summary>
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
    }
}
