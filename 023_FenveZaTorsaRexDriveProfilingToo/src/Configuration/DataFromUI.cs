/*
 * Holds the values a user enters for drive profiling, and raises change notifications so that
 * bound views refresh. Save copies the load, frequency, temperature, mode and drive-name values,
 * plus up to 10000 profile points, into the application settings and persists them. Restore reads
 * them back and returns false when no usable point arrays are stored. UpdateOperationDataLimits
 * pushes the current maximums onto every profile point. Most properties are a backing field whose
 * setter notifies with its own member name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.TorsaRex.DriveProfilingTool.Configuration
{
    public class DataFromUI : INotifyPropertyChanged
    {
        /// <summary>
        /// The selected family is kept in DriveFamily, and IsHelium and IsGT8 are worked out by
        /// comparing against it.
        /// </summary>
        public enum DRIVE_FAMILY
        {
            HELIUM = 0,
            GT8 = 1
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so each setter calls this
        /// with no argument. With no subscribers it does nothing.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null check avoids a NullReferenceException when nothing has subscribed to
            // PropertyChanged yet.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Scalar values are written first, then the profile points are split into three parallel
        /// arrays of time, frequency and load, and finally everything is persisted in one
        /// Settings.Save call.
        /// </summary>
        public void Save()
        {
            Properties.Settings.Default.PercentOfRatedLoadContinuous = ContinuousLoad.Value;
            Properties.Settings.Default.PercentOfRatedLoadInitial    = ProfileInitialLoad.Value ;
            Properties.Settings.Default.OutputFrequencyInitial       = ProfileInitialFreq.Value ;
            Properties.Settings.Default.AmbientTemp = AmbientTemp.Value;
            Properties.Settings.Default.OutputFrequencyContinuous    = OutputFrequencyContinuous  ;
            Properties.Settings.Default.ProfileOperationMode         = ProfileModeSelected        ;
            Properties.Settings.Default.ActiveDriveName              = ActiveDriveName   ;

            // With an empty ProfilePoints, the three arrays stay null and NumberOfProfilePoints is
            // stored as 0. Restore treats either case as meaning no profile was saved.
            int[] Times =null;
            double[] ops = null;
            double[] plr = null;
            var size = ProfilePoints.Count;
            if (size > 0)
            {
                // The saved count is capped. For example, 12000 points store only the first 10000,
                // and NumberOfProfilePoints records 10000 rather than 12000.
                if (size > 10000)
                {
                    size = 10000;
                }

                Times = new int[size];
                ops = new double[size];
                plr = new double[size];

                for (var i = 0; i < size; ++i)
                {
                    Times[i] = ProfilePoints[i].Time;
                    ops[i] = ProfilePoints[i].OutputFrequency;
                    plr[i] = ProfilePoints[i].PercentOfRatedLoad;
                }
            }
            Properties.Settings.Default.NumberOfProfilePoints = size;
            Properties.Settings.Default.DataGridTimes = Times;
            Properties.Settings.Default.DataGridFreqs = ops;
            Properties.Settings.Default.DataGridLoads = plr;
            // Without this call, the assignments above only change the in-memory settings object
            // and are not written out.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The scalar values are applied before any check, so they take effect even when this
        /// returns false. Points are appended to ProfilePoints without clearing it first, so
        /// calling this on a non-empty collection adds the stored points after the existing ones.
        /// </summary>
        public bool Restore()
        {
            ProfileModeSelected = Properties.Settings.Default.ProfileOperationMode;
            ActiveDriveName = Properties.Settings.Default.ActiveDriveName;

            ContinuousLoad.Value = Properties.Settings.Default.PercentOfRatedLoadContinuous;
            ProfileInitialLoad.Value = Properties.Settings.Default.PercentOfRatedLoadInitial;
            ProfileInitialFreq.Value = Properties.Settings.Default.OutputFrequencyInitial;
            AmbientTemp.Value = Properties.Settings.Default.AmbientTemp;
            OutputFrequencyContinuous = Properties.Settings.Default.OutputFrequencyContinuous;

            int points = Properties.Settings.Default.NumberOfProfilePoints;
            // A stored count of zero or less means no profile was saved, and nothing is added.
            if (points < 1)
            {
                return false;
            }

            int[] times = Properties.Settings.Default.DataGridTimes;
            double[] frqs = Properties.Settings.Default.DataGridFreqs;
            double[] plrs = Properties.Settings.Default.DataGridLoads;

            if (times == null || frqs == null|| plrs == null)
            {
                return false;
            }

            // The count is reduced to the shortest of the three arrays so that no index goes out
            // of range. For example, a stored count of 5 with arrays of length 5, 3 and 4 loads 3
            // points.
            if (points > times.Length)
            {
                points = times.Length;
            }

            if (points > frqs.Length)
            {
                points = frqs.Length;
            }

            if (points > plrs.Length)
            {
                points = plrs.Length;
            }

            for (int i = 0; i < points; ++i)
            {
                int t = times[i];
                double o = frqs[i];
                double p = plrs[i];
                // The limits start at double.MaxValue. UpdateOperationDataLimits later replaces
                // them with the Maximum values of ProfileInitialFreq and ProfileInitialLoad.
                ProfilePoints.Add(new ProfilePoint() { LoadLimit = double.MaxValue, OutputFreqLimit = double.MaxValue, Time = t, OutputFrequency = o, PercentOfRatedLoad=p });
            }
            return true;
        }

        /// <summary>
        /// Each self-assignment runs the property setter again with the value it already holds.
        /// </summary>
        public void UpdateOperationDataLimits() {
            ContinuousLoad.Value = ContinuousLoad.Value;
            ProfileInitialLoad.Value = ProfileInitialLoad.Value;
            ProfileInitialFreq.Value = ProfileInitialFreq.Value;

            foreach (var point in ProfilePoints) {
                // The limits are set before frequency and load are reassigned, so those setters
                // run after the new limits are in place on the point.
                point.OutputFreqLimit = ProfileInitialFreq.Maximum;
                point.LoadLimit = ProfileInitialLoad.Maximum;

                point.OutputFrequency = point.OutputFrequency;
                point.PercentOfRatedLoad = point.PercentOfRatedLoad;
            }
        }

        /// <summary>
        /// Only the motor, drive-current, supply and DC-link parameters are reset here. Profile
        /// values, ambient temperature and repeat cycles keep their current values.
        /// </summary>
        public void LoadDriveConfigDefaults()
        {
            MotorRatedFrequency.LoadDefault();
            MotorRatedVoltage.LoadDefault();
            MotorRatedCurrent.LoadDefault();
            MotorRatedPowerFactor.LoadDefault();
            DriveCurrentLimit.LoadDefault();
            SupplyVoltage.LoadDefault();
            DCLinkUpperThreshold.LoadDefault();
        }

        public string ActiveDriveName {
            get {
                return activeDriveName;
            }

            set {
                activeDriveName = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// These are public fields rather than properties. Replacing one of them with a new
        /// TextboxParam raises no PropertyChanged on this class.
        /// </summary>
        public TextboxParam MotorRatedFrequency = new TextboxParam(vrnd: 0);
        public TextboxParam MotorRatedVoltage = new TextboxParam(vrnd: 0);
        public TextboxParam MotorRatedCurrent = new TextboxParam(vrnd: 2);
        public TextboxParam MotorRatedPowerFactor = new TextboxParam(vrnd: 2) { Minimum = 0.0, Maximum = 1 };
        public TextboxParam DriveCurrentLimit = new TextboxParam(vrnd: 1);
        public TextboxParam SupplyVoltage = new TextboxParam(vrnd: 0);
        public TextboxParam DCLinkUpperThreshold = new TextboxParam(vrnd: 0);
        /// <summary>
        /// These three start with an unbounded range. The Maximum of ProfileInitialFreq and of
        /// ProfileInitialLoad is what UpdateOperationDataLimits copies onto each profile point as
        /// its frequency and load limit.
        /// </summary>
        public TextboxParam ContinuousLoad = new TextboxParam(0) { Minimum = -double.MaxValue, Maximum = double.MaxValue };
        public TextboxParam ProfileInitialLoad = new TextboxParam(0) { Minimum = -double.MaxValue, Maximum = double.MaxValue };
        public TextboxParam ProfileInitialFreq = new TextboxParam(0) { Minimum = -double.MaxValue, Maximum = double.MaxValue };
        public TextboxParam AmbientTemp = new TextboxParam(0) { Minimum= 0, Maximum=100, Default = 40.0 };
        public TextboxParam NumberOfRepeatCycles = new TextboxParam(0) { Minimum = 0, Maximum = 1000000, Default = 0.0 };

        public DRIVE_FAMILY DriveFamily {
            get {
                return _driveFamily;
            }

            set {
                _driveFamily = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// These are computed on every read. The DriveFamily setter raises a notification only for
        /// "DriveFamily", not for these names.
        /// </summary>
        public bool IsHelium => DriveFamily == DRIVE_FAMILY.HELIUM;
        public bool IsGT8 => DriveFamily == DRIVE_FAMILY.GT8;

        public bool ProfileModeSelected
        {
            get
            {
                return profileModeSelected;
            }
            set
            {
                profileModeSelected = value;
                NotifyPropertyChanged();
            }

        }

        /// <summary>
        /// This is the inverse view of the same field that ProfileModeSelected uses. Each setter
        /// notifies only its own property name, although both values change together.
        /// </summary>
        public bool ContinuousModeSelected
        {
            get
            {
                return !profileModeSelected;
            }
            set
            {
                profileModeSelected = !value;
                NotifyPropertyChanged();
            }
        }


        public double OutputFrequencyContinuous
        {
            get
            {
                return outputFrequencyContinuous;
            }
            set
            {
                outputFrequencyContinuous = value;
                NotifyPropertyChanged();
            }
        }

        public bool BusClamping {
            get
            {
                return busClamping;
            }
            set
            {
                busClamping = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// This is a fixed, ordered list of continuous output frequencies, running from 1 to 250 in
        /// 24 steps. Nothing in this class changes it.
        /// </summary>
        public List<double> ContinuousFrequenciesHelium { get; } = new List<double> {
            1,1.6,2,2.5,3.2,4,5,6.4,8,10,12.5,16,20,25,32,40,50,62.5,80,100,125,160,200,250
        };

        /// <summary>
        /// The collection is get-only, so its reference never changes. Save, Restore and
        /// UpdateOperationDataLimits all read or modify this same instance.
        /// </summary>
        public ObservableCollection<ProfilePoint> ProfilePoints { get; } = new ObservableCollection<ProfilePoint>();

        /// <summary>
        /// This list has two entries. The HeliumSwitchingFrequencyIndex setter accepts any int
        /// without checking it against this list.
        /// </summary>
        public List<string> HeliumSwitchingFrequencies { get; } = new List<string> {
            "Low", "High"
        };

        public int HeliumSwitchingFrequencyIndex {
            get {
                return heliumSwitchingFrequencyIndex;
            }

            set {
                heliumSwitchingFrequencyIndex = value;
                NotifyPropertyChanged();
            }
        }

        public int MaximumSwitchingFreq {
            get {
                return maximumSwitchingFreq;
            }

            set {
                maximumSwitchingFreq = value;
                NotifyPropertyChanged();
            }
        }

        public int MinimumSwitchingFreq {
            get {
                return minimumSwitchingFreq;
            }

            set {
                minimumSwitchingFreq = value;
                NotifyPropertyChanged();
            }
        }

        public bool ProfilerEnabled {
            get
            {
                return profilerEnabled;
            }
            set
            {
                profilerEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool ThermalModelEnabled {
            get {
                return thermalModelEnabled;
            }
            set {
                thermalModelEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool PlottingEnabled {
            get {
                return plottingEnabled;
            }
            set {
                plottingEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public byte FswOverride {
            get {
                return fswOverride;
            }
            set {
                fswOverride = value;
                NotifyPropertyChanged();
            }
        }

        public double DevData1
        {
            get {
                return devData1;
            }
            set {
                devData1 = value;
                NotifyPropertyChanged();
            }
        }

        public double DevData2
        {
            get {
                return devData2;
            }
            set {
                devData2 = value;
                NotifyPropertyChanged();
            }
        }

        public bool DevFlag1
        {
            get {
                return devFlag1;
            }
            set {
                devFlag1 = value;
                NotifyPropertyChanged();
            }
        }

        public bool DevFlag2
        {
            get {
                return devFlag2;
            }
            set {
                devFlag2 = value;
                NotifyPropertyChanged();
            }
        }

        public bool DevFlag3
        {
            get {
                return devFlag3;
            }
            set {
                devFlag3 = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// plottingEnabled starts as true. The other fields start at their type defaults: false,
        /// zero, HELIUM for the family, and null for activeDriveName until it is set or restored.
        /// </summary>
        private bool plottingEnabled = true;
        private DRIVE_FAMILY _driveFamily;
        private bool profileModeSelected;
        private double outputFrequencyContinuous;
        private bool busClamping;
        private int heliumSwitchingFrequencyIndex;
        private int maximumSwitchingFreq;
        private int minimumSwitchingFreq;
        private bool profilerEnabled;
        private bool thermalModelEnabled;
        private byte fswOverride;
        private double devData1;
        private double devData2;
        private bool devFlag1;
        private bool devFlag2;
        private bool devFlag3;
        private string activeDriveName;
    }
}
