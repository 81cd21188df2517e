using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Handles conversion between data from the database and the user. Roping
    /// data is stored in the database as the caption string, while the
    /// parameter holds a number shown as a drop down. So conversion must
    /// transform to and from the string value.
    /// </summary>
    public class RopingMappingConverter : ParameterMappingConverterBase
    {
        /// <summary>
        /// Populate the given device database entry from the given
        /// parameter. This overload can be overridden by derived classes.
        /// </summary>
        /// <param name="entry">An instance of <see cref="IMechanicalDevice"/>
        /// to populate with the parameter caption.</param>
        /// <param name="parameter">The <see cref="IParameter"/> whose
        /// caption is stored in the given database entry.</param>
        public override void SetDatabaseObjectFromParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            // Only custom entries are written, as in the base class.
            if (entry == null || parameter == null || !entry.IsCustom)
            {
                return;
            }

            // The parameters raw value is the string representation.
            entry.AddParameterItem(
                parameter.Name, parameter.Name, parameter.MnemonicCaption);
        }

        /// <summary>
        /// Gets the <see cref="PValue"/> for the given
        /// <paramref name="parameter" />, from the given
        /// <paramref name="entry" />, according to how the database
        /// stores the value.
        /// </summary>
        /// <param name="entry">An instance of
        /// <see cref="IMechanicalDevice" />.</param>
        /// <param name="parameter">The <see cref="IParameter" /> mapping
        /// used to determine the <see cref="PValue" /> according to how
        /// the database stores the value.</param>
        /// <returns>The <see cref="PValue" /> from the
        /// <paramref name="entry" /> corresponding to the given
        /// <paramref name="parameter" />.</returns>
        public override PValue GetEntryParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (parameter == null || entry == null)
            {
                return PValue.Unknown;
            }

            // The stored value is the string representation in the database.
            var parameterItem = GetParameterEntry(entry, parameter);

            if (parameterItem != null)
            {
                // The stored caption is matched exactly against the mnemonic names; a caption
                // missing from the current list gives Unknown.
                var mnemonic = parameter.MnemonicCaptionList.FirstOrDefault(m => m.Name == parameterItem.RawValue);
                if (mnemonic != null)
                {
                    // The mnemonic's numeric value becomes the parameter value, so the caption
                    // text must stay stable across drive versions.
                    return (PValue)mnemonic.Value;
                }
            }

            return PValue.Unknown;
        }
    }
}
