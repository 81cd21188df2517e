using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
  /// <summary>
  /// A class to convert the rated current into a database mapping parameter.
  /// </summary>
  public class RatedCurrentMapping : ParameterMapping
  {
    public RatedCurrentMapping()
      : base( "RatedCurrent" )
    {
      Converter = new RatedCurrentConversion();
    }

    public override ParameterMappingConverterBase Converter { get; }
  }

  public class RatedCurrentConversion : ParameterMappingConverterBase
  {
    /// <summary>
    /// Feedback mode values 1 and 3 both count as sensorless.
    /// </summary>
    private const string SensorlessParameterName = "RfcFbckMode";
    private const int SensorlessParameterValue = 1;
    private const int SensorlessNoMaxParameterValue = 3;

    private IDevice? CurrentDevice( IParameter? parameter )
    {
      if (parameter == null)
      {
        return null;
      }

      return parameter.ParentMenu?.ParentDevice;
    }

    /// <summary>
    /// The raw mode is cast to DriveModes. A null device yields null, which never matches an
    /// open-loop mode.
    /// </summary>
    private DriveModes? CurrentDeviceMode( IDevice? device )
    {
      var mode = device?.Mode.Value;
      return (DriveModes?)mode;
    }

    /// <summary>
    /// Only the two induction motor modes (open loop, RFC-A) qualify. In any other mode this returns false, even when
    /// the feedback parameter is 1 or 3.
    /// </summary>
    private bool IsSensorLess( IParameter? parameter )
    {
      var currentDevice = CurrentDevice( parameter );
      var deviceMode = CurrentDeviceMode( currentDevice );
      if (deviceMode == DriveModes.OpenLoop || deviceMode == DriveModes.RfcA)
      {
        var sensorless = currentDevice?.Parameter( SensorlessParameterName );
        if (sensorless != null)
        {
          var value = sensorless.Value.AsInt;
          return value == SensorlessParameterValue || value == SensorlessNoMaxParameterValue;
        }
      }

      return false;
    }

    public override PValue GetEntryParameterValue( IDatabaseEntry? entry, IParameter? parameter )
    {
      // For RFC drives this might not be a single value, first need to check for just sensorless. This is special case only for rated current.
      // 4DCD sensorless is managed by the coriginal logic.
      if (entry != null && !entry.IsCustom && IsSensorLess(parameter))
      {
        var items = entry.Items
          .OfType<IParameterItem>()
          .Where( p => p.ParameterName == parameter.Name );
        // When several items share this parameter name, the one whose name contains "sensorless"
        // in any letter case wins. If none matches, a warning is logged and the general lookup
        // below decides.
        if  (items.Count() > 1)
        {
          // more than one item, try to find the one that has "sensorless" in the name
          var item = items.FirstOrDefault( e => e.Name.ToLowerInvariant().Contains( "sensorless" ) );
          if (item != null)
          {
            return item.PValue;
          }
          Log.Warn( $"{entry} contains multiple RatedCurrent parameter mappings but none contain the work sensorless (different case handled). The first will be used." );
        }
      }

      // As this database entry may come from a non-RFC drive which doesn't know about the -sensorless mapping,
      // it won't be in the database object so GetParameterEntry will ignore it and just set the unknown ratedCurrent.
      var item2 = GetParameterEntry( entry, parameter );
      // Unknown when no item matches the parameter.
      return item2 != null ? item2.PValue : PValue.Unknown;
    }
  }
}
