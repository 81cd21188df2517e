using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Controls.Scope.TestMoves;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  /// <summary>
  /// A collection that contains a preset set of tabs for Drive Performance / Tuning
  /// </summary>
  public class PerformanceTabCollection : ScopeTabCollection
  {
    /// <summary>
    /// Gets PM closed loop mode constant.
    /// </summary>
    private const int PMClosedLoop = 8;

    /// <summary>
    /// Initialises a new instance of the PerformanceTabCollection class.
    /// </summary>
    public PerformanceTabCollection( TestMoveController controller )
    {
      this.TestMoveController = controller;
      // Builds from the controller's device, so the controller must already have a device when
      // constructed.
      this.Build( TestMoveController.Device );
    }

    public IEnumerable<TuningTab> GetTuningTabs()
    {
      // Keeps only TuningTab entries; the result is empty in open loop, where no tuning tab is
      // added.
      return this.Where( tab => tab is TuningTab ).ToList().ConvertAll( tab => tab as TuningTab ).ToList();
    }

    /// <summary>
    /// Gets the Test Move Controller that sends and receives information from the device.
    /// </summary>
    /// <value>The test move controller.</value>
    public TestMoveController TestMoveController { get; }

    /// <summary>
    /// Builds the tab collection.
    /// </summary>
    public void Build( IDevice device )
    {
      // The handler is subscribed on every build; Dispose removes it before each rebuild so it is
      // never attached twice.
      device.PropertyChanged += OnDevicePropertyChanged;

      bool? isClosedLoop = CheckIsClosedLoop( device );

      // A null result adds no tabs at all.
      if( isClosedLoop != null )
      {
        bool closedLoopMode = isClosedLoop.Value;

        this.Add( new TestMovesTab( this.TestMoveController, device ) );

        if( closedLoopMode )
        {
          // gui is only supported in closed loop mode
          this.Add( new TuningTab( device ) );
        }
        this.Add( new ApplicationTab( device ) );
        this.Add( ConfigureMotorNoiseTab( device ) );
      }
    }

    private void OnDevicePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
    {
      // A mode change can switch between open and closed loop, so all tabs are torn down and
      // rebuilt for the new mode.
      if( e.PropertyName == "Mode" )
      {
        this.Dispose();
        this.Build( this.TestMoveController.Device );
      }
    }

    public void Dispose()
    {
      this.TestMoveController.Device.PropertyChanged -= OnDevicePropertyChanged;
      // Scope references are cleared before disposing so the tabs drop their links to the scope.
      foreach( ScopeTab tab in this )
      {
        tab.ChannelDevice = null;
        tab.ScopeControl = null;
        tab.ScopeDefinition = null;
        tab.Dispose();
      }
      this.Clear();
    }


    /// <summary>
    /// Configures the motor noise tab.
    /// </summary>
    private static ScopeTab ConfigureMotorNoiseTab( IDevice device )
    {
      MotorNoiseTab motorNoise = new MotorNoiseTab( device );
      return motorNoise;
    }

    /// <summary>
    /// Checks to see if the ifd is operating in closed loop mode.
    /// </summary>
    internal static bool? CheckIsClosedLoop( IDevice device )
    {
      IEnum deviceMode = device.Mode;
      // Mode value 1 is treated as open loop.
      if( deviceMode.Value == 1 )
      {
        return false;
      }

      // For mode 5, closed loop holds only when ControlMode exists and equals 8; every other mode
      // counts as closed loop.
      if( deviceMode.Value == 5 )
      {
        IParameter controlModeParam = device.Parameter( "ControlMode" );
        if( controlModeParam == null || controlModeParam.Value != PMClosedLoop )
        {
          return false;
        }
        return true;
      }

      return true;
    }

    /// <summary>
    /// Checks if the passed preset reference uses Hz units.
    /// </summary>
    /// <param name="presetReference1">The preset reference1.</param>
    /// <returns>The output.</returns>
    private static bool PresetReferenceUsesFrequency( IParameter presetReference1 )
    {
      // Exact, case-sensitive match on the unit symbol.
      return presetReference1.UnitSymbol == "Hz";
    }
  }
}
