namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using FenveZa.Common;
    using FenveZa.Common.Devices;
    using FenveZa.Data;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;

    /// <summary>
    /// Logic functions view model.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.LogicFunction")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LogicFunctionMainViewModel : CachedMainViewModel
    {
        #region Constants and Fields

        /// <summary>
        /// NLog logger
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Imported data committal device resetter
        /// </summary>
#pragma warning disable 649
        [Import]
        private DeviceResetter _dataCommittalDeviceResetter;
#pragma warning restore 649

        /// <summary>
        /// Is resest after commit needed?
        /// </summary>
        private bool _isResetAfterCommitNeeded;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the functions
        /// </summary>
        public IEnumerable<FunctionViewModel> Functions { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Commits data to the device
        /// </summary>
        /// <returns>Commit data result</returns>
        public override CommitDataResult CommitData()
        {
            // The cached values are written before any reset, so the drive restarts with the new
            // settings.
            CommitDataResult result = base.CommitData();

            // The reset runs only when the resetter was imported, a source or destination changed,
            // and the drive is connected. Otherwise the flag stays set for a later commit.
            if (_dataCommittalDeviceResetter != null && _isResetAfterCommitNeeded && this.ViewDevice.OnlineState == OnlineState.Connected)
            {
                _dataCommittalDeviceResetter.Execute();

                // The flag is cleared only after a reset has run, so a commit made while offline
                // keeps the reset pending.
                _isResetAfterCommitNeeded = false;
            }

            foreach (FunctionViewModel function in this.Functions)
            {
                // This re-derives the shown gate from the current inverter values.
                function.UpdateLogicGate();
            }

            return result;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialises the main view
        /// </summary>
        protected override void InitialiseMain()
        {
            // IsDataModified enumerates Functions, so it must not be read before this method has
            // run.
            this.Functions = CreateFunctions();

            foreach (FunctionViewModel function in this.Functions)
            {
                function.Initialise(this);

                // The handler is attached after Initialise. Value changes raised while a function
                // loads its parameters therefore do not set the reset flag.
                function.ResetAfterCommitNeeded += this.OnFunction_ResetAfterCommitNeeded;
            }

            if (_dataCommittalDeviceResetter != null)
            {
                _dataCommittalDeviceResetter.Initialise(this.ViewDevice);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether data on the view is modified
        /// </summary>
        /// <returns><c>true</c> if data has been modified; otherwise, <c>false</c></returns>
        public override bool IsDataModified
        {
            // An invalid source or destination selection in either function makes the view report
            // no modification, whatever the base class reports.
            get
            {
                // Test parameters to which the apply changes warning applies,
                // only delegate to the base class if these are valid 
                return this.Functions.All(f => f.AreParameterSelectionsValid) && base.IsDataModified;
            }
        }

        /// <summary>
        /// Creates the functions
        /// </summary>
        /// <returns>The functions</returns>
        private static IEnumerable<FunctionViewModel> CreateFunctions()
        {
            return new List<FunctionViewModel>
                       {
                           new Function1ViewModel(), 
                           new Function2ViewModel()
                       };
        }

        /// <summary>
        /// Handles the function needing a reset after commit event
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void OnFunction_ResetAfterCommitNeeded(object sender, System.EventArgs e)
        {
            // Changes raised before the view has finished initialising come from loading values,
            // so they do not request a reset.
            if (!this.IsInitialised)
            {
                return;
            }

            _isResetAfterCommitNeeded = true;
        }
        #endregion
    }
}
