/*
 * Keeps the drive profiling tool's per-user values through ApplicationSettingsBase, keyed by
 * property name, in a single shared instance reached through Default. When nothing was saved, a
 * scalar falls back to the parsed text of its DefaultSettingValue attribute. The load profile grid
 * is kept as three separate arrays, one per column, beside the point count and the initial and
 * continuous operating values. Changes persist only once Save is called on the instance.
 */
namespace FenveZa.TorsaRex.DriveProfilingTool.Properties
{
    /// <summary>
    /// User settings of the tool: the chosen code table file, the drive name and the operating data
    /// and load profile (DataFromUI.Save and Restore).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized makes the shared instance usable from several threads; it is built once, on
        /// first use of the class.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActiveDriveName
        {
            get { return ((string)(this["ActiveDriveName"])); }
            set { this["ActiveDriveName"] = value; }
        }

        /// <summary>
        /// A numeric default of "0" is parsed into the property's double or int type, so a first
        /// run starts from zero.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AmbientTemp
        {
            get { return ((double)(this["AmbientTemp"])); }
            set { this["AmbientTemp"] = value; }
        }

        /// <summary>
        /// The file name and the full path are stored separately, and both stay empty until a code
        /// table file is chosen.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CodeTableFileName
        {
            get { return ((string)(this["CodeTableFileName"])); }
            set { this["CodeTableFileName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CodeTableFilePath
        {
            get { return ((string)(this["CodeTableFilePath"])); }
            set { this["CodeTableFilePath"] = value; }
        }

        /// <summary>
        /// Unlike every other value here, the array settings have no DefaultSettingValue attribute
        /// and so no default text to fall back on; code that reads them must not count on an array
        /// existing before the first save.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public double[] DataGridFreqs
        {
            // The cast checks that the stored object is a double array and throws
            // InvalidCastException if it is not.
            get { return ((double[])(this["DataGridFreqs"])); }
            set { this["DataGridFreqs"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public double[] DataGridLoads
        {
            get { return ((double[])(this["DataGridLoads"])); }
            set { this["DataGridLoads"] = value; }
        }

        /// <summary>
        /// Times are stored as whole numbers (int), unlike the double frequencies and loads.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int[] DataGridTimes
        {
            get { return ((int[])(this["DataGridTimes"])); }
            set { this["DataGridTimes"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NumberOfProfilePoints
        {
            get { return ((int)(this["NumberOfProfilePoints"])); }
            set { this["NumberOfProfilePoints"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double OutputFrequencyContinuous
        {
            get { return ((double)(this["OutputFrequencyContinuous"])); }
            set { this["OutputFrequencyContinuous"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double OutputFrequencyInitial
        {
            get { return ((double)(this["OutputFrequencyInitial"])); }
            set { this["OutputFrequencyInitial"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PercentOfRatedLoadContinuous
        {
            get { return ((double)(this["PercentOfRatedLoadContinuous"])); }
            set { this["PercentOfRatedLoadContinuous"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PercentOfRatedLoadInitial
        {
            get { return ((double)(this["PercentOfRatedLoadInitial"])); }
            set { this["PercentOfRatedLoadInitial"] = value; }
        }

        /// <summary>
        /// A single bool selects the profile operation mode; the default text "False" turns it off
        /// until the user changes it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProfileOperationMode
        {
            get { return ((bool)(this["ProfileOperationMode"])); }
            set { this["ProfileOperationMode"] = value; }
        }
    }
}
