using IniParser.Model;
using FenveZa.Connection;

namespace FenveZa.Scope
{
    /// <summary>
    /// Class for handling an ini file scope setting
    /// </summary>
    public class ScopeSetting
    {
        /// <summary>
        /// public member for whether this scope setting is enabled or disabled
        /// </summary>
        public bool enabled;

        /// <summary>
        /// public member for the menu number of the parameter
        /// </summary>
        public int menu;

        /// <summary>
        /// public member for the parameter number of the
        /// </summary>
        public int parameter;

        /// <summary>
        /// public member for the slot of this parameter
        /// </summary>
        public int slot;

        /// <summary>
        /// The COMMS address of the device in which the parameter resides
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public CommsAddress address;

        /// <summary>
        /// Constructor where one of the scope settings data has been provide.
        /// </summary>
        /// <param name="settingData">The scope setting data to read</param>
        public ScopeSetting(SectionData settingData)
        {
            // Enabled must be read before the others only by convention; any missing key among
            // Enabled, Menu, Parameter and NodeAddr makes the indexer return null and int.Parse
            // throw, so the constructor fails.
            Enabled(settingData);
            menu = int.Parse(settingData.Keys["Menu"]);
            parameter = int.Parse(settingData.Keys["Parameter"]);
            address = CommsAddress.Parse(settingData.Keys["NodeAddr"]);
            DetermineSlot(settingData);
        }

        /// <summary>
        /// Determines whether the setting is enabled, and sets the enabled member accordingly 
        /// </summary>
        /// <param name="settingData">The scope setting data to search</param>
        private void Enabled(SectionData settingData)
        {
            // Any nonzero value, including negatives, counts as enabled; only an exact 0 disables
            // the setting.
            var ena = int.Parse(settingData.Keys["Enabled"]);
            enabled = true;
            if (ena == 0) enabled = false;
        }

        /// <summary>
        /// Determines the slot of the parameter
        /// </summary>
        /// <param name="settingData">The scope setting data to search</param>
        private void DetermineSlot(SectionData settingData)
        {
            // Slot is the only optional key; when absent the parameter is taken to be in slot 0.
            if (settingData.Keys.ContainsKey("Slot"))
                slot = int.Parse(settingData.Keys["Slot"]);
            else slot = 0;
        }
    }
}
