using System.Linq;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.HVAC.Coordinators.ApplySetup
{
  public partial class ApplySetupCoordinator
  {
    /// <summary>
    /// Download, then save to the drive; an autotune step goes between them in open-loop mode
    /// (unless control mode is 2 or 5) and always in mode 3.
    /// </summary>
    private void Initialize()
    {
      var resetCommand = _commandAutoFactory.CreateSaveResetCommand();
      // Initialize runs again on every control mode change, so unsubscribing first avoids
      // stacking handlers on a reused command.
      _connectDevice.OnlineStateChanged -= resetCommand.RaiseCanExecuteChanged;
      _connectDevice.OnlineStateChanged += resetCommand.RaiseCanExecuteChanged;

      FlowItems = new FlowCollection
      {
        new CommandFlowItem(
          Resources.SummaryViewModel_Download_parameters_to_the_drive_Title,
          string.Empty,
          new SimpleCommand(_ => _coordinatorHelper.DownloadToDrive()),
          Resources.SummaryViewModel_Download_parameters_to_the_drive_Caption,
          new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Download.png")),
          false),
        new CommandFlowItem(
          Resources.SummaryViewModel_Save_ToDrive_Title,
          string.Empty,
          resetCommand,
          Resources.SummaryViewModel_Save_ToDrive_Caption,
          new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Save.png")),
          false)
      };

      var autoTuneStep = new CommandFlowItem(
        Resources.SummaryViewModel_Autotune_the_drive_Title,
        Resources.SummaryViewModel_Autotune_the_drive_Description,
        new SimpleCommand(_ => _coordinatorHelper.OpenAutotune()),
        Resources.SummaryViewModel_Autotune_the_drive_Caption,
        new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Online.png")),
        false);

      if (_connectDevice.Mode.Value == 1)
      {
        var controlModeParam = _parameterModelFactory.Build<ControlMode>().First();
        controlModeParam.PropertyChanged -= ControlModeParamOnPropertyChanged;
        controlModeParam.PropertyChanged += ControlModeParamOnPropertyChanged;
        if (controlModeParam.Value != (PValue)2m && controlModeParam.Value != (PValue)5m)
        {
          FlowItems.Insert(1, autoTuneStep);
        }
      }
      else if (_connectDevice.Mode.Value == 3)
      {
        FlowItems.Insert(1, autoTuneStep);
      }
    }
  }
}
