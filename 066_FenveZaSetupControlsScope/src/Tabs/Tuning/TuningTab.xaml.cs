using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  /// <summary>
  /// Interaction logic for TuningTab.xaml
  /// </summary>
  public partial class TuningTab : TuningTabBase
  {
    // Backing field
    private TuningSpeedLoopModel _tuningSpeedLoop;

    /// <summary>
    /// Gets the tuning speed loop.
    /// </summary>
    public TuningSpeedLoopModel TuningSpeedLoop
    {
      get => _tuningSpeedLoop;
      private set
      {
        // Skips the change notification when the same model is assigned again.
        if( Equals( value, _tuningSpeedLoop ) )
        {
          return;
        }

        _tuningSpeedLoop = value;
        OnPropertyChanged( "TuningSpeedLoop" );
      }
    }

    /// <summary>
    /// Can the device support position loop.
    /// </summary>
    private bool _deviceSupportsPositionLoop;

    /// <summary>
    /// Do we support the position loop.
    /// </summary>
    public bool DeviceSupportsPositionLoop
    {
      get => _deviceSupportsPositionLoop;
      private set
      {
        // Raises the change notification only on a real change of support.
        if( Equals( value, _deviceSupportsPositionLoop ) )
        {
          return;
        }

        _deviceSupportsPositionLoop = value;
        OnPropertyChanged( "DeviceSupportsPositionLoop" );
      }
    }

    /// <summary>
    /// Command to launch the intertia auto tuning page.
    /// </summary>
    public Common.Utils.MVVM.Commands.DelegateCommand OpenIntertiaAutotuneCommand { get; set; }

    private string _errorCaption;
    /// <summary>
    /// Gets or sets the error caption.
    /// </summary>
    /// <value>
    /// The error caption.
    /// </value>
    public string ErrorCaption
    {
      get => _errorCaption;
      set
      {
        if( Equals( _errorCaption, value ) )
        {
          return;
        }
        _errorCaption = value;
        OnPropertyChanged( "ErrorCaption" );
      }
    }

    private string _amcDisabledWarning;
    public string AMCDisabledWarning
    {
      get => _amcDisabledWarning;
      set
      {
        // Ordinal string comparison; a null and an empty warning count as different values.
        if( _amcDisabledWarning == value )
        {
          return;
        }
        _amcDisabledWarning = value;
        OnPropertyChanged( "AMCDisabledWarning" );
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TuningTab"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    public TuningTab( IDevice device ) :
      base( device )
    {
      this.Header = FenveZa.Setup.Controls.Scope.Properties.SR.TuningTab_Caption;
      InitializeComponent();
      Build();
    }

    /// <summary>
    /// Disposes the speed loop model and detaches the device from the profile control so that
    /// neither keeps the device alive after the tab is removed.
    /// </summary>
    public override void Dispose()
    {
      if( TuningSpeedLoop != null )
      {
        TuningSpeedLoop.Dispose();
      }

      if( AMCProfileControls != null )
      {
        AMCProfileControls.Device = null;
      }
      base.Dispose();
    }

    /// <summary>
    /// Invoked by <see cref="TuningTabBase"/> when the enabled status of a slot has changed.
    /// </summary>
    /// <param name="slot"> The slot number. </param>
    /// <param name="oldOption"> The option that was previously enabled. </param>
    /// <param name="newOption"> The newly enabled option (or null). </param>
    protected override void OnSlotChanged( int slot, IOption oldOption, IOption newOption )
    {
      // Any option slot change can add or remove a slot device, so the warning text is rebuilt.
      UpdatePositionLoopWarning();
    }



    /// <summary>
    /// Can position loop control be supported by this device.
    /// </summary>
    /// <param name="device">The selected device.</param>
    private void CheckPositionLoopSupport( IDevice device )
    {
      /* AmcSelect is the only reliable parameter that is present on all IFD implementations 
             * where position loop control is possible. */
      IParameter parameter = device.Parameter( "AmcSelect" );
      // The parameter's presence alone decides support; its value is not read.
      DeviceSupportsPositionLoop = parameter != null;
    }

    /// <summary>
    /// Checks if an AMC slot is installed and adds a warning for the user about it.
    /// </summary>
    private void UpdatePositionLoopWarning( )
    {
      // Writes the field directly and raises the change event once at the end, so bindings see
      // only the finished text.
      _amcDisabledWarning = SR.AMCNotSelectedWarningBase;
      if( Device != null )
      {
        bool hasEtherCatOption = false;
        // The flag is OR-ed over all slots, so one matching slot device is enough and later slots
        // never clear it.
        foreach( FenveZa.Slots.ISlot slot in Device.Slots )
        {
          if( slot.Device != null )
          {
            hasEtherCatOption = (slot.Device.Classifier.IsOneOf( CommProducts.SP9_WarpDrive ) ||
                                  slot.Device.Classifier.IsOneOf( CommProducts.SP9_FireWire ) ) || hasEtherCatOption;
          }
        }
        if( hasEtherCatOption )
        {
          _amcDisabledWarning += System.Environment.NewLine + SR.AMCNotSelectedWarningEtherCAT;
        }
      }
      // Raised even when the device is null, in which case the warning is just the base text.
      OnPropertyChanged( "AMCDisabledWarning" );
    }

    private void Build()
    {
      // Update the warning and style for the position loop
      UpdatePositionLoopDisplay( this.Device );

      // Dispose the previous TuningSpeedLoop and create a new one
      if( TuningSpeedLoop != null )
      {
        TuningSpeedLoop.Dispose();
      }
      // A fresh model per build keeps it bound to the current device.
      TuningSpeedLoop = new TuningSpeedLoopModel( this.Device );
    }

    private void UpdatePositionLoopDisplay( IDevice device )
    {
      CheckPositionLoopSupport( device );
      if( DeviceSupportsPositionLoop )
      {
        UpdatePositionLoopWarning();
      }
    }

    /// <summary>
    /// Triggered when the auto bandwidth button is clicked. Handles resolving blocking errors.
    /// </summary>
    private void OnBandwidthClicked(object sender, RoutedEventArgs e)
    {
      // The resolver is offered only when bandwidth is disabled because of listed errors;
      // otherwise the click does nothing here.
      if( this._tuningSpeedLoop != null &&
          this._tuningSpeedLoop.Bandwidth.IsEnabled == false && 
          this._tuningSpeedLoop.Errors.Any() )
      {
        TuningBandwithBlockedResolver blockedResolver = new TuningBandwithBlockedResolver( _tuningSpeedLoop, OpenIntertiaAutotuneCommand );
        blockedResolver.ShowDialog( );

        // If errors remain after the dialog, manual setup is forced so the user can still set the
        // bandwidth.
        if( _tuningSpeedLoop.Errors.Any() )
        {
          _tuningSpeedLoop.Bandwidth.IsManualSetup = true;
        }
      }
    }
  }
}
