/*
 * Maps the motor pole count between a drive parameter and a database entry. For every device
 * except classifier 513, the parameter value is doubled on write and halved on read. For example,
 * 3 is stored as 6, and 6 reads back as 3.
 */
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
  /// <summary>
  /// A class to convert the number of motor poles into a database mapping parameter.
  /// </summary>
  public class NumberOfMotorPolesMapping : ParameterMapping
  {
    public NumberOfMotorPolesMapping()
      : base( "NumberOfMotorPoles" )
    {
    }

    /// <summary>
    /// Unlike the other mappings, this getter builds a new converter on each read; the converter
    /// holds no state, so each instance behaves alike.
    /// </summary>
    public override ParameterMappingConverterBase Converter => new NumberOfMotorPolesConversion();
  }

  public class NumberOfMotorPolesConversion : ParameterMappingConverterBase
  {
    private bool IsPolePairs( IParameter? parameter )
    {
      // True unless the parameter's device matches product 513.
      return !Products.IsOneOf( parameter?.ParentMenu?.ParentDevice?.Classifier, 513 );
    }

    public override void SetDatabaseObjectFromParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (entry == null || parameter == null || !entry.IsCustom)
      {
        return;
      }

      var value = parameter.Value.AsInt;
      if (IsPolePairs( parameter ))
      {
        // Example: a value of 4 is stored as 8.
        value *= 2;
      }

      entry.Modifier.AddParameterItem( parameter.Name, parameter.Name, value );
    }

    public override PValue GetEntryParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (parameter == null || entry == null)
      {
        return PValue.Unknown;
      }

      var item = GetParameterEntry( entry, parameter );
      if (item != null)
      {
        var pValue = item.PValue;
        if (IsPolePairs( parameter ))
        {
          // This is integer division, so an odd stored value such as 7 reads back as 3.
          pValue = pValue.AsInt / 2;
        }

        return pValue;
      }

      return PValue.Unknown;
    }
  }
}
