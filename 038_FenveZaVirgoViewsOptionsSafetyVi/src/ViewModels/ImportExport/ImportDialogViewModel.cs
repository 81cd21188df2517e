using System;
using System.Linq;

using NLog;

using FenveZa.Devices;

using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ImportExport;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport
{
    /// <summary>
    /// The view model with which to manage the Import Dialog view.
    /// </summary>
    public class ImportDialogViewModel : TransportDialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDialogViewModel"/> class.
        /// </summary>
        ///
        /// <param name="safetyManager">
        /// The safety manager providing access to the selected devices & safety option.
        /// </param>
        internal ImportDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            Logger.Info("Creating Import Dialog viewmodel");
        }

        /// <summary>
        /// Gets a value indicating whether this is an import dialog (=true) or an export
        /// dialog (=false).
        /// </summary>
        public override bool IsImport
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the title to use for the Window title of the dialog view.
        /// </summary>
        public override string CommandTitle
        {
            get { return SR.ImportCommand_Title; }
        }

        /// <summary>
        /// Gets the string to use as the header for the paired configs.
        /// </summary>
        public override string PairedConfigsSectionTitle
        {
            get
            {
                return SR.ImportExport_SourceSectionTitle;
            }
        }

        /// <summary>
        /// Gets the string to use as the tooltip for the section header for the pared configs.
        /// </summary>
        public override string PairedConfigsSectionToolTip
        {
            get
            {
                return SR.Import_SelectSource;
            }
        }

        /// <summary>
        /// Gets the string to use as the header for the source/current safety configuration.
        /// </summary>
        public override string CurrentConfigSectionTitle
        {
            get
            {
                return SR.ImportExport_TargetSectionTitle;
            }
        }

        /// <summary>
        /// Gets the string to use as the tooltip for the section header for the source/current
        /// safety configuration.
        /// </summary>
        public override string CurrentConfigSectionToolTip
        {
            get
            {
                return SR.Import_ImpactOnTargets;
            }
        }

        /// <summary>
        /// Gets the string to use if there are no selected drives to use in a transport dialog.
        /// </summary>
        protected override string NoSelectedDrivesMessage
        {
            get { return SR.Import_NoSelectedDrives; }
        }

        /// <summary>
        /// Event handler for SelectedChanged event for the paired configs.  For import, this just makes sure
        /// only one of the paired configs is selected.
        /// </summary>
        /// <param name="sender">PairedConfig option model that raised the event</param>
        /// <param name="e">Args related to event being raised.</param>
        protected override void OnPairedConfig_SelectedChanged(object sender, EventArgs e)
        {
            // The sender is cast with as, so a sender that is not a PairedConfig skips the
            // exclusivity step but still reaches the base handler.
            PairedConfig config = sender as PairedConfig;
            // Deselecting a config needs no further work. Only a new selection has to clear the
            // others, which keeps at most one import source selected.
            if (config != null && config.IsSelected)
            {
                // Deselecting inside this loop works because Where re-evaluates IsSelected lazily,
                // and UpdateSelected does not remove items from PairedConfigs.
                foreach (PairedConfig c in PairedConfigs.Where(c => c.IsSelected))
                {
                    if (c != config)
                    {
                        // The second argument is false here, while export select-all passes true.
                        // This deselection is meant as a quiet side effect of choosing a new
                        // source.
                        c.UpdateSelected(false, false);
                    }
                }
            }

            // The base handler runs only after the other sources are cleared, so it observes the
            // single-selection state.
            base.OnPairedConfig_SelectedChanged(sender, e);
        }

        /// <summary>
        /// Helper method called to determine the target safety options.
        /// </summary>
        ///
        /// <returns>
        /// The safety options for the selected export targets.
        /// </returns>
        protected override IOption[] FindSelectedTargetSafetyOptions()
        {
            // Import always writes into the current configuration, so the target list is that one
            // option whatever is selected in the paired list. CurrentConfig is assumed to be set
            // before transport.
            return new IOption[] { CurrentConfig.SafetyOption };
        }

        /// <summary>
        /// Determines an appropriate value to pass for CanChangeProject.
        /// </summary>
        ///
        /// <param name="success">
        /// The success flag to use as a basis for the result.
        /// </param>
        ///
        /// <returns>
        /// True if the project can be changed; false otherwise.
        /// </returns>
        protected override bool GetCanChangeProject(bool success)
        {
            // After a successful import the current configuration has been overwritten, so the
            // project and drive selections are locked. A failed import leaves both editable so the
            // user can try again.
            return !success;
        }

        /// <summary>
        /// Determines an appropriate value to pass for CanEditDriveSelections.
        /// </summary>
        ///
        /// <param name="success">
        /// The success flag to use as a basis for the result.
        /// </param>
        ///
        /// <returns>
        /// True if drive selections can be changed; false otherwise.
        /// </returns>
        protected override bool GetCanEditDriveSelections(bool success)
        {
            return !success;
        }

        /// <summary>
        /// Determines if the AllProcessedMessage should be displayed at the end of transport.  For import,
        /// this is always false.
        /// </summary>
        ///
        /// <returns>
        /// False.
        /// </returns>
        protected override bool IsAllProcessedMessageRelevant()
        {
            // Import has a single source, so a message about having processed all configs does not
            // apply.
            return false;
        }
    }
}
