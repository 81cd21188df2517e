using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Mechanical;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Class for converting Switching Frequency parameter to Industrial Motor
    /// database table. The database stores the caption string of the
    /// selected switching frequency.
    /// </summary>
    public class SwitchingFrequencyConversion : ParameterMappingConverterBase
    {
        /// <summary>
        /// Stores the selected caption text instead of the numeric value, and only for custom
        /// entries.
        /// </summary>
        public override void SetDatabaseObjectFromParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (entry == null || parameter == null || !entry.IsCustom)
            {
                return;
            }

            // The parameters raw value is the string representation.
            entry.AddParameterItem(
                parameter.Name, parameter.Name, parameter.MnemonicCaption);
        }

        /// <summary>
        /// Returns the numeric value of the mnemonic whose name exactly equals the stored caption,
        /// or Unknown if none matches.
        /// </summary>
        public override PValue GetEntryParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (parameter == null || entry == null)
            {
                return PValue.Unknown;
            }

            // The stored value is the string representation in the database.
            var item = GetParameterEntry(entry, parameter);
            
            if (item != null)
            {
                var mnemonicCaptionListItem = parameter.MnemonicCaptionList.FirstOrDefault(m => m.Name == item.RawValue);

                if (mnemonicCaptionListItem != null)
                {
                    return (PValue)mnemonicCaptionListItem.Value;
                }
            }

            return PValue.Unknown;
        }
    }
}
