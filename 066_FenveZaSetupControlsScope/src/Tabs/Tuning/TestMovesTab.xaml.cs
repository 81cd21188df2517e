/*
 * A tab that holds a test move controller for a device, exposes the controller's profile settings
 * for binding, and sets its header before loading the XAML.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Scope.TestMoves;
using FenveZa.Setup.Controls.Scope.Properties;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  /// <summary>
  /// Interaction logic for TestMovesTab.xaml
  /// </summary>
  public partial class TestMovesTab : TuningTabBase
  {
    public TestMoveController TestMoveController { get; }
    /// <summary>
    /// Null when the controller is null, because the access is null-conditional.
    /// </summary>
    public ProfileSettings ProfileSettings => TestMoveController?.Settings;

    public TestMovesTab( TestMoveController controller, IDevice device )
      : base( device )
    {
      this.TestMoveController = controller;
      this.Header = SR.ProfileSettingTab_ProfileSettings;
      InitializeComponent();
    }
  }
}
