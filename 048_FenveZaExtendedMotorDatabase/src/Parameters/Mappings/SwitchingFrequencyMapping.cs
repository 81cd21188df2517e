/*
 * Handles the maximum switching frequency the same way as a caption round trip. The mnemonic
 * caption text is written into custom entries. Reading looks that text up in the parameter's
 * caption list to recover the value.
 */
using System.Linq;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
  /// <summary>
  /// A class to convert the switching frequency into a database mapping parameter.
  /// </summary>
  public class SwitchingFrequencyMapping : ParameterMapping
  {
    public override ParameterMappingConverterBase Converter { get; }

    public SwitchingFrequencyMapping()
      : base( "MaxSwitchingFrequency" )
    {
      Converter = new SwitchingFrequencyConversion();
    }
  }

  public class SwitchingFrequencyConversion : ParameterMappingConverterBase
  {
    public override void SetDatabaseObjectFromParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (entry == null || parameter == null || !entry.IsCustom)
      {
        return;
      }

      // Stores the displayed caption, so the database keeps text rather than the drive's numeric
      // code.
      entry.Modifier.AddParameterItem( parameter.Name, parameter.Name, parameter.MnemonicCaption );
    }

    public override PValue GetEntryParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (parameter == null || entry == null)
      {
        return PValue.Unknown;
      }

      // Returns null when the entry has no item for this parameter name, which leads to Unknown
      // below.
      var item = GetParameterEntry( entry, parameter );
      if (item != null)
      {
        // Requires an exact, case-sensitive caption name match; a caption the current drive lacks
        // yields no value.
        var value = parameter.MnemonicCaptionList.FirstOrDefault( m => m.Name == item.RawValue );

        if (value != null)
        {
          return value.Value;
        }
      }

      // Covers both a missing item and an unmatched caption.
      return PValue.Unknown;
    }
  }
}
