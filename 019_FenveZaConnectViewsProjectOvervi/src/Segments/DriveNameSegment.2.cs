namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using FenveZa.Devices;
    using FenveZa.Services.Devices;

    /// <summary>
    /// Segment that represents the drive's name.
    /// </summary>
    public class DriveNameSegment : DualOverviewSegment<string>
    {
        /// <summary>
        /// The placeholder name that a connected drive reports before its real name is known. It is
        /// treated as an empty name.
        /// </summary>
        private const string OlympianDefaultDisplayName = "----------------";

        [System.ComponentModel.Composition.Import]
        private FenveZa.Virgo.ProjectActivity.Drives.Management.IDriveNameAdjuster _driveNameAdjuster;

        private bool _isUnnamed;

        internal DriveNameSegment(IDrive drive)
        {
            // The adjuster is imported here, so it must be set before the constructor uses it on
            // the next line.
            FenveZa.Core.IoC.SatisfyImports(this);

            Caption = _driveNameAdjuster.GetNonEmptyDriveName(drive);
            // The unnamed flag comes from the adjusted caption, not from the raw name.
            IsUnnamed = Caption == _driveNameAdjuster.DefaultEmptyDriveName;
        }

        public bool IsUnnamed
        {
            get
            {
                return _isUnnamed;
            }

            private set
            {
                if (_isUnnamed != value)
                {
                    _isUnnamed = value;
                    RaisePropertyChanged("IsUnnamed");
                }
            }
        }

        internal bool IsRenaming { get; set; }

        protected override string Title => ProjectOverview.Strings.SR.DriveProperty_Name;

        /// <summary>
        /// Updates the offline value.
        /// </summary>
        /// <param name="offlineDrive">The offline drive.</param>
        public override void UpdateOfflineValue(IDrive offlineDrive)
        {
            OfflineValue = offlineDrive.DisplayName;
        }

        /// <summary>
        /// A mismatch is only possible while connected and after a name has been received.
        /// </summary>
        protected override bool DetermineMismatchStatus()
        {
            // not connected - no mismatch check
            if (HasActiveComms && ConnectedValue != null)
            {
                // haven't yet received name - no mismatch check
                if (ConnectedValue == OlympianDefaultDisplayName)
                {
                    // This overwrites the stored connected value, so the placeholder then compares
                    // as an empty name and later captions use the empty string.
                    ConnectedValue = string.Empty;
                }

                // The comparison is ordinal and case-sensitive. A null offline name therefore
                // always counts as a mismatch.
                return !ConnectedValue.Equals(OfflineValue);
            }

            return false;
        }
        
        public override void UpdateConnectedValue(ProjectOverview.ConnectionProperties.Base.IConnectedProperty connectedProperty)
        {
            var connectedDriveName = connectedProperty as ProjectOverview.ConnectionProperties.DriveName.ConnectedDriveName;
            if (connectedDriveName != null)
            {
                ConnectedValue = connectedDriveName.DriveName;
            }
        }

        internal override void Refresh()
        {
            // While a rename is in progress, refreshes are skipped so the typed name is not
            // overwritten by the old value before the drive reports the new one.
            if (IsRenaming)
            {
                //do nothing, we are currently renaming, do not reset the name as it hasn't been resent yet.
            }
            else
            {
                base.Refresh();
            }
        }

        protected override void RefreshCaption()
        {            
            //if we still have the default value see if we have a better text to place there
            OfflineCaption = _driveNameAdjuster.GetNonEmptyDriveName(OfflineValue);

            if (HasActiveComms && ConnectedValue != null)
            {
                Caption = _driveNameAdjuster.GetNonEmptyDriveName(ConnectedValue);
            }
            else
            {
                Caption = OfflineCaption;
            }

            IsUnnamed = Caption == _driveNameAdjuster.DefaultEmptyDriveName;
        }
    }
}
