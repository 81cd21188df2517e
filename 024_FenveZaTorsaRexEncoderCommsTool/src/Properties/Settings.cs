/*
 * Keeps the tool's per-user settings as typed properties over ApplicationSettingsBase, which
 * stores each value under a string key in its indexer. Every property reads and writes its own key
 * through the shared Default instance, so all panels of the tool see one set of values. Scalar
 * settings start at 0 from their default value attribute, and each device type keeps its own group
 * of keys, so switching types never overwrites another group. Values stay in memory until the base
 * class's Save writes them to the user's settings store.
 */
namespace FenveZa.TorsaRex.EncoderCommsTool.Properties
{
    /// <summary>
    /// User settings of the tool: the selected feedback interface and device type, the nameplate
    /// grid and file folder, and each device type panel's action and values.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Created once when the class is first used, and Synchronized wraps it so that reads and
        /// writes from several threads go through one lock. Code should use Default rather than
        /// constructing Settings; a separate instance holds its own in-memory values, which the
        /// rest of the tool does not see.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped, so each user keeps their own value; the default attribute's string "0" is
        /// converted to the property type, giving 0 on first use.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PosFeedbackInterfaceSelected
        {
            // The key string must match the property name exactly, because the base class
            // registers each attributed property under its own name and throws for an unknown key
            // instead of returning a default. The cast unboxes the stored int.
            get { return ((int)(this["PosFeedbackInterfaceSelected"])); }
            // Assigning through the indexer raises the base class's SettingChanging and
            // PropertyChanged events; nothing is written to disk until Save.
            set { this["PosFeedbackInterfaceSelected"] = value; }
        }

        /// <summary>
        /// Stored as a plain int with no range check here; each device type has its own group of
        /// settings below, so a change of type leaves the other groups' values in place.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DeviceTypeSelected
        {
            get { return ((int)(this["DeviceTypeSelected"])); }
            set { this["DeviceTypeSelected"] = value; }
        }

        /// <summary>
        /// The four SCEnDat settings keep one panel's chosen action and its operands, and they are
        /// separate from the EnDat group that follows, so the two panels never overwrite each
        /// other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCEnDatAction
        {
            get { return ((int)(this["SCEnDatAction"])); }
            set { this["SCEnDatAction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCEnDatMRSCode
        {
            get { return ((int)(this["SCEnDatMRSCode"])); }
            set { this["SCEnDatMRSCode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCEnDatWordAddress
        {
            get { return ((int)(this["SCEnDatWordAddress"])); }
            set { this["SCEnDatWordAddress"] = value; }
        }

        /// <summary>
        /// Kept as a 32-bit int; no width limit of the target word is applied here, so the setting
        /// holds whatever int was last assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCEnDatWriteValue
        {
            get { return ((int)(this["SCEnDatWriteValue"])); }
            set { this["SCEnDatWriteValue"] = value; }
        }

        /// <summary>
        /// EnDat group, laid out like the SCEnDat group: action, MRS code, word address and write
        /// value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDatAction
        {
            get { return ((int)(this["EnDatAction"])); }
            set { this["EnDatAction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDatMRSCode
        {
            get { return ((int)(this["EnDatMRSCode"])); }
            set { this["EnDatMRSCode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDatWordAddress
        {
            get { return ((int)(this["EnDatWordAddress"])); }
            set { this["EnDatWordAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDatWriteValue
        {
            get { return ((int)(this["EnDatWriteValue"])); }
            set { this["EnDatWriteValue"] = value; }
        }

        /// <summary>
        /// EnDat3 addresses data by memory area and word offset instead of MRS code and word
        /// address, and adds a custom FID channel value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDat3Action
        {
            get { return ((int)(this["EnDat3Action"])); }
            set { this["EnDat3Action"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDat3MemoryArea
        {
            get { return ((int)(this["EnDat3MemoryArea"])); }
            set { this["EnDat3MemoryArea"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDat3WordOffset
        {
            get { return ((int)(this["EnDat3WordOffset"])); }
            set { this["EnDat3WordOffset"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDat3WriteValue
        {
            get { return ((int)(this["EnDat3WriteValue"])); }
            set { this["EnDat3WriteValue"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EnDat3CustomFIDChannel
        {
            get { return ((int)(this["EnDat3CustomFIDChannel"])); }
            set { this["EnDat3CustomFIDChannel"] = value; }
        }

        /// <summary>
        /// SCHiperface keeps a data field number and its size alongside a byte address, so its
        /// values do not line up one to one with the word-based EnDat groups.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCHiperfaceAction
        {
            get { return ((int)(this["SCHiperfaceAction"])); }
            set { this["SCHiperfaceAction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCHiperfaceDataField
        {
            get { return ((int)(this["SCHiperfaceDataField"])); }
            set { this["SCHiperfaceDataField"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCHiperfaceDataFieldSize
        {
            get { return ((int)(this["SCHiperfaceDataFieldSize"])); }
            set { this["SCHiperfaceDataFieldSize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCHiperfaceByteAddress
        {
            get { return ((int)(this["SCHiperfaceByteAddress"])); }
            set { this["SCHiperfaceByteAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SCHiperfaceWriteValue
        {
            get { return ((int)(this["SCHiperfaceWriteValue"])); }
            set { this["SCHiperfaceWriteValue"] = value; }
        }

        /// <summary>
        /// SMART_ABS uses a page and a byte address; like the other groups, its action and values
        /// start at 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SMART_ABSAction
        {
            get { return ((int)(this["SMART_ABSAction"])); }
            set { this["SMART_ABSAction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SMART_ABSPage
        {
            get { return ((int)(this["SMART_ABSPage"])); }
            set { this["SMART_ABSPage"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SMART_ABSByteAddress
        {
            get { return ((int)(this["SMART_ABSByteAddress"])); }
            set { this["SMART_ABSByteAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SMART_ABSWriteValue
        {
            get { return ((int)(this["SMART_ABSWriteValue"])); }
            set { this["SMART_ABSWriteValue"] = value; }
        }

        /// <summary>
        /// Unlike the scalar settings, the three DataGrid arrays declare no default value
        /// attribute, so nothing here gives them initial content; each array is stored and replaced
        /// as a whole.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int[] DataGridMenuNumber
        {
            // The getter hands back the stored array itself, so changing an element in place
            // bypasses the setter and raises no change event; assign a new array to record a
            // change.
            get { return ((int[])(this["DataGridMenuNumber"])); }
            set { this["DataGridMenuNumber"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public int[] DataGridParameterNumber
        {
            get { return ((int[])(this["DataGridParameterNumber"])); }
            set { this["DataGridParameterNumber"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public int[] DataGridParameterValue
        {
            get { return ((int[])(this["DataGridParameterValue"])); }
            set { this["DataGridParameterValue"] = value; }
        }

        /// <summary>
        /// A string setting, so the getter only casts; the value is whatever path was last
        /// assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NameplateFilePath
        {
            get { return ((string)(this["NameplateFilePath"])); }
            set { this["NameplateFilePath"] = value; }
        }
    

        /// <summary>
        /// BiSS group: action, bank, address and write value, each an int starting at 0 like the
        /// groups above.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BiSSAction
        {
            get { return ((int)(this["BiSSAction"])); }
            set { this["BiSSAction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BiSSBank
        {
            get { return ((int)(this["BiSSBank"])); }
            set { this["BiSSBank"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BiSSAddress
        {
            get { return ((int)(this["BiSSAddress"])); }
            set { this["BiSSAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BiSSWriteValue
        {
            get { return ((int)(this["BiSSWriteValue"])); }
            set { this["BiSSWriteValue"] = value; }
        }
    }
}
