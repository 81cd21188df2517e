/*
 * Stores the roping parameter in a custom database entry as its mnemonic caption text rather than
 * its number. On read, the stored text is looked up among the parameter's own captions. The value
 * comes back only if the reading drive offers a caption with exactly that name.
 */
using System.Linq;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
  /// <summary>
  /// A class to convert the roping into a database mapping parameter.
  /// </summary>
  public class RopingMapping : ParameterMapping
  {
    public override ParameterMappingConverterBase Converter { get; }

    public RopingMapping()
      : base( "Ex00Roping" )
    {
      Converter = new RopingMappingConverter();
    }
  }

  public class RopingMappingConverter : ParameterMappingConverterBase
  {
    public override void SetDatabaseObjectFromParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (entry == null || parameter == null || !entry.IsCustom)
      {
        return;
      }

      // The caption text, not the numeric value, goes into the item.
      entry.Modifier.AddParameterItem( parameter.Name, parameter.Name, parameter.MnemonicCaption );
    }

    public override PValue GetEntryParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (parameter == null || entry == null)
      {
        return PValue.Unknown;
      }

      var parameterItem = GetParameterEntry( entry, parameter );
      if (parameterItem != null)
      {
        // Case-sensitive exact match, and the first caption with that name wins.
        var value = parameter.MnemonicCaptionList.FirstOrDefault( m => m.Name == parameterItem.RawValue );

        if (value != null)
        {
          return value.Value;
        }
      }

      // Reached when the item is missing or no caption matches its stored text.
      return PValue.Unknown;
    }
  }
}
