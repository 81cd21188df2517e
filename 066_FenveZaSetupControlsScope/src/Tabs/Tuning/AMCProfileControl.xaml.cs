using System.Windows;
using System.Windows.Controls;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  using Devices = FenveZa.Devices;

  /// <summary>
  /// The position loop (AMC) profile of the tuning tab: the device's AMC selection and profile parameters,
  /// those of <see cref="ProfileParameters"/> that it has (names chosen; the tree gives none but AmcSelect).
  /// Hidden when the device has none of them.
  /// </summary>
  public partial class AMCProfileControl : UserControl
  {
    private static readonly string[] ProfileParameters =
      { "AmcSelect", "AmcProfileMaximumSpeed", "AmcProfileAcceleration", "AmcProfileDeceleration" };

    public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register(
      "Device", typeof(Devices.IDevice), typeof(AMCProfileControl), new PropertyMetadata( null, OnDeviceChanged ) );

    public Devices.IDevice Device
    {
      get => (Devices.IDevice)GetValue( DeviceProperty );
      set => SetValue( DeviceProperty, value );
    }

    public GroupModel Profile { get; private set; }

    public AMCProfileControl()
    {
      InitializeComponent();
      Root.DataContext = this;
      Visibility = Visibility.Collapsed;
    }

    private static void OnDeviceChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      var control = (AMCProfileControl)d;
      control.Profile?.Dispose();
      control.Profile = null;
      if( e.NewValue is Devices.IDevice device )
      {
        var profile = new GroupModel( SR.ProfileSettingTab_ProfileSettings );
        foreach( string name in ProfileParameters )
        {
          var parameter = device.Parameter( name );
          if( parameter != null )
          {
            profile.AddParameter( device, parameter.MenuNumber, parameter.ParamNumber, ParameterCaptionOverrides.CaptionOverrides );
          }
        }
        control.Profile = profile;
      }
      control.Visibility = control.Profile?.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      control.Root.DataContext = null;
      control.Root.DataContext = control;
    }
  }
}
