/*
 * Keeps the cyclic torque compensation tool's per-user values through ApplicationSettingsBase.
 * Each property reads and writes the base indexer under a key equal to its own name. A value that
 * was never saved comes from its DefaultSettingValue attribute, parsed into the property's type.
 * All callers share the one instance reached through Default. Values outlive the process only
 * after Save is called on that instance; setting a property changes only the in-memory copy.
 */
namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool.Properties
{
    /// <summary>
    /// User settings of the tool: the selected test and the text box values, restored when the
    /// control is created and saved when it closes.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its members can be used from more than one thread; it
        /// is built once, when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Stored as an int index, not as text; a user with no saved value gets 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedTest
        {
            // The key string must match the property name; an unknown key makes the indexer throw
            // SettingsPropertyNotFoundException at run time.
            get { return ((int)(this["SelectedTest"])); }
            set { this["SelectedTest"] = value; }
        }

        /// <summary>
        /// The plot limits and all the gains below are held as strings with an empty default, so
        /// the text boxes get back exactly what was typed and any number parsing happens in the
        /// code that reads them.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlotMinHarmonic
        {
            get { return ((string)(this["PlotMinHarmonic"])); }
            set { this["PlotMinHarmonic"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlotMaxHarmonic
        {
            get { return ((string)(this["PlotMaxHarmonic"])); }
            set { this["PlotMaxHarmonic"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlotMagnitudeRange
        {
            get { return ((string)(this["PlotMagnitudeRange"])); }
            set { this["PlotMagnitudeRange"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Kp_Position
        {
            get { return ((string)(this["Kp_Position"])); }
            set { this["Kp_Position"] = value; }
        }

        /// <summary>
        /// The only flag in this set; the text "False" is parsed to false when nothing was saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PositionControlEnabled
        {
            // The cast unboxes the stored object, so the stored value must stay a bool or the
            // getter throws InvalidCastException.
            get { return ((bool)(this["PositionControlEnabled"])); }
            set { this["PositionControlEnabled"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Kp_Speed
        {
            get { return ((string)(this["Kp_Speed"])); }
            set { this["Kp_Speed"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Ki_Speed
        {
            get { return ((string)(this["Ki_Speed"])); }
            set { this["Ki_Speed"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Kd_Speed
        {
            get { return ((string)(this["Kd_Speed"])); }
            set { this["Kd_Speed"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FilterTC
        {
            get { return ((string)(this["FilterTC"])); }
            set { this["FilterTC"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Inertia
        {
            get { return ((string)(this["Inertia"])); }
            set { this["Inertia"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Kt
        {
            get { return ((string)(this["Kt"])); }
            set { this["Kt"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Kc
        {
            get { return ((string)(this["Kc"])); }
            set { this["Kc"] = value; }
        }
    }
}
