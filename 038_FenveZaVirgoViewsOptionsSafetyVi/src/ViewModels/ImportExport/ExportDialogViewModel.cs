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
    /// The view model with which to manage the Export Dialog view.
    /// </summary>
    public class ExportDialogViewModel : TransportDialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private bool _areAvailableConfigsSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDialogViewModel"/> class.
        /// </summary>
        ///
        /// <param name="safetyManager">
        /// The safety manager providing access to the selected devices & safety option.
        /// </param>
        internal ExportDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            Logger.Info("SAFETY_COMMAND: ExportDialog opening");
        }

        /// <summary>
        /// Gets or sets a value indicating whether all of the available paired configs are selected,
        /// in which case all possible targets are selected.
        /// </summary>
        public bool AreAvailableConfigsSelected
        {
            get
            {
                return _areAvailableConfigsSelected;
            }

            set
            {
                // The setter always goes through the propagating path, so setting this property
                // changes the selection of every transportable paired config.
                UpdateAreAvailableConfigsSelected(value, true);
            }
        }

        /// <summary>
        /// Gets the title to use for the Window title of the dialog view.
        /// </summary>
        public override string CommandTitle
        {
            get { return SR.ExportCommand_Title; }
        }

        /// <summary>
        /// Gets a value indicating whether this is an import dialog (=true) or an export
        /// dialog (=false).
        /// </summary>
        public override bool IsImport
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the string to use as the header for the target list.
        /// </summary>
        public override string PairedConfigsSectionTitle
        {
            get
            {
                return SR.ImportExport_TargetSectionTitle;
            }
        }

        /// <summary>
        /// Gets the string to use as the tooltip for the section header for the target list.
        /// </summary>
        public override string PairedConfigsSectionToolTip
        {
            get
            {
                return SR.Export_SelectTargets;
            }
        }

        /// <summary>
        /// Gets the string to use as the header for the source/current safety configuration.
        /// </summary>
        public override string CurrentConfigSectionTitle
        {
            get
            {
                return SR.ImportExport_SourceSectionTitle;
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
                return SR.Export_ImpactOnSource;
            }
        }

        /// <summary>
        /// Gets the string to use if there are no selected drives to use in a transport dialog.
        /// </summary>
        protected override string NoSelectedDrivesMessage
        {
            get { return SR.Export_NoSelectedDrives; }
        }

        /// <summary>
        /// Method to rebuild the paired configs after a successful changed project.
        /// </summary>
        protected override void RebuildPairedConfigs()
        {
            // The base rebuild comes first because the target views and the select-all flag are
            // both derived from the rebuilt PairedConfigs collection.
            base.RebuildPairedConfigs();
            UpdateTargetViews();
            UpdateAreAvailableConfigsSelected();
        }

        /// <summary>
        /// Event handler for SelectedChanged event for the paired configs.
        /// </summary>
        /// <param name="sender">PairedConfig option model that raised the event</param>
        /// <param name="e">Args related to event being raised.</param>
        protected override void OnPairedConfig_SelectedChanged(object sender, EventArgs e)
        {
            // The local target views and flag are brought up to date before the base handler runs,
            // so anything the base does after a selection change sees consistent state.
            UpdateTargetViews();
            UpdateAreAvailableConfigsSelected();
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
            // Configs without a safety option are skipped even when selected, so the returned
            // array can be shorter than the number of checked targets, or empty.
            return PairedConfigs.Where(c => c.IsSelected && c.SafetyOption != null)
                                .Select(c => c.SafetyOption).ToArray();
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
            // Export leaves the project changeable whatever the outcome, because the current
            // configuration is only the source and is not overwritten.
            return true;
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
            // Drive selections stay editable as long as any paired config is still available, so
            // the user can export to more targets after one run.
            return HasAvailablePairedConfigs;
        }

        /// <summary>
        /// Determines if the AllProcessedMessage should be displayed at the end of transport.
        /// </summary>
        ///
        /// <returns>
        /// True if the message should be displayed; false otherwise.
        /// </returns>
        protected override bool IsAllProcessedMessageRelevant()
        {
            // The all-processed message needs at least one completed target and no remaining
            // available configs. A run that completes nothing never shows it, even when no targets
            // are left.
            return PairedConfigs.Any(c => c.TransportStatus == TransportStatus.Completed)
                    && !HasAvailablePairedConfigs;
        }

        /// <summary>
        /// Method to update whether or not all available paired configs are selected.
        /// </summary>
        private void UpdateAreAvailableConfigsSelected()
        {
            // Only configs that can be transported count toward "all selected", so an incompatible
            // target that stays unselected does not keep the checkbox clear. For example, 4 paired
            // configs with 3 transportable and all 3 selected gives true.
            int numberOfCompatibleConfigs = PairedConfigs.Count(c => c.CanBeTransported);
            int numberOfTargetConfigsSelected = PairedConfigs.Count(c => c.CanBeTransported && c.IsSelected);
            // With no transportable configs the result is false rather than vacuously true, so the
            // select-all box is never shown checked over an empty set.
            bool areAvailableConfigsSelected = numberOfCompatibleConfigs > 0
                                                && numberOfCompatibleConfigs == numberOfTargetConfigsSelected;
            // Passing false keeps this recalculation from writing selections back to the paired
            // configs. Each config would raise SelectedChanged and come back here.
            UpdateAreAvailableConfigsSelected(areAvailableConfigsSelected, false);
        }

        /// <summary>
        /// Method to update the value for AreAvailableConfigsSelected -- for internal calls where a single
        /// value is not relevant and we want to avoid updates to the user-selectable paired configs
        /// (i.e., where isFromPropertySetter = false).
        /// </summary>
        ///
        /// <param name="value">
        /// The new value for AreAvailableConfigsSelected.
        /// </param>
        /// <param name="isFromPropertySetter">
        /// If true, the resulting change to AreAvailableConfigsSelected is assumed to be the result of the property
        /// setter. This will result in logic to put the selections to the paired configs consistent with the value.
        /// Otherwise, it is assumed to be the result of the drive targets having to change, and no additional logic
        /// is involved to make the paired configs selections consistent with the value.
        /// </param>
        private void UpdateAreAvailableConfigsSelected(bool value, bool isFromPropertySetter)
        {
            // Only change if necessary
            if (_areAvailableConfigsSelected != value)
            {
                // Only a user toggle of the property pushes the value down to every transportable
                // config. Recalculated values just mirror the current selections.
                if (isFromPropertySetter)
                {
                    foreach (PairedConfig config in PairedConfigs.Where(s => s.CanBeTransported))
                    {
                        // The guard above runs before this loop, so selecting all when the flag is
                        // already true does nothing. The flag is stored only after the loop, so
                        // any SelectedChanged raised in the loop still compares against the old
                        // value.
                        config.UpdateSelected(value, true);
                    }
                }

                _areAvailableConfigsSelected = value;
                // The name must match the property exactly, or bindings to the select-all checkbox
                // will not refresh.
                RaisePropertyChanged("AreAvailableConfigsSelected");
            }
        }
    }
}
