/*
 * Maps the car-speed parameter to a motor database entry by scaling its value. Writes multiply the
 * parameter value by 0.001 and reads multiply the stored value by 1000. For example, 1600 is
 * stored as 1.6 and read back as 1600.
 */
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
  /// <summary>
  /// A class to convert the nominal car speed into a database mapping parameter.
  /// </summary>
  public class CarSpeedMapping : ParameterMapping
  {
    /// <summary>
    /// Assigned once in the constructor, so every read returns the same converter instance.
    /// </summary>
    public override ParameterMappingConverterBase Converter { get; }

    public CarSpeedMapping()
      : base( "Ex00NominalElevatorSpeed" )
    {
      Converter = new CarSpeedConverter();
    }
  }

  public class CarSpeedConverter : ParameterMappingConverterBase
  {
    /// <summary>
    /// The two factors are exact reciprocals in decimal, so a round trip returns the original value
    /// without binary rounding.
    /// </summary>
    private const decimal MillimetersToMeters = 1E-3M;
    private const decimal MetersToMillimeters = 1E3M;

    /// <summary>
    /// Writes only into custom entries. A null entry, a null parameter or a non-custom entry leaves
    /// the database untouched.
    /// </summary>
    public override void SetDatabaseObjectFromParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (entry == null || parameter == null || !entry.IsCustom)
      {
        return;
      }

      // The parameter name serves as both the item name and the parameter name.
      entry.Modifier.AddParameterItem( parameter.Name, parameter.Name, ParameterToDatabase( parameter ) );
    }

    public override PValue GetEntryParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      if (parameter == null || entry == null)
      {
        return PValue.Unknown;
      }

      var item = GetParameterEntry( entry, parameter );
      // When the entry has no matching item, the result is Unknown rather than zero.
      return item != null ? new PValue( DatabaseToParameter( item.Value ) ) : PValue.Unknown;
    }

    private static decimal DatabaseToParameter( decimal value )
    {
      return MetersPerSecondToMillimetersPerSecond( value );
    }

    private static decimal ParameterToDatabase( IParameter param )
    {
      return MillimetersPerSecondToMetersPerSecond( param.Value.AsDecimal );
    }

    private static decimal MetersPerSecondToMillimetersPerSecond( decimal metersPerSecond )
    {
      return metersPerSecond * MetersToMillimeters;
    }

    private static decimal MillimetersPerSecondToMetersPerSecond( decimal millimetersPerSecond )
    {
      return millimetersPerSecond * MillimetersToMeters;
    }
  }
}
