/*
 * Builds the H300 apply-setup flow: steps that download parameters to the drive and save and reset
 * it, with an autotune step placed between them depending on the device mode and the control mode
 * parameter. Initialize runs from the constructor and again whenever that parameter's Value
 * changes, each time replacing FlowItems with a freshly built collection. Rebuilds are announced
 * by raising a FlowItems property change so bound views switch to the new list.
 */
using System.ComponentModel;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Commands;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Parameters;
using Microsoft.Expression.Interactivity.Core;
using FenveZa.Parameters.Values;
using System.Windows.Media.Imaging;
using System.Linq;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Coordinators.ApplySetup.H300
{
    public class ApplySetupCoordinator: CoordinatorBase, IApplySetupCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IParameterModelFactory _parameterModelFactory;




        public ApplySetupCoordinator(IConnectDevice connectDevice, ICommandAutoFactory commandAutoFactory, IApplySetupCoordinatorHelper coordinatorHelper, IParameterModelFactory parameterModelFactory)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _coordinatorHelper = coordinatorHelper;
            _parameterModelFactory = parameterModelFactory;

            Initialize();
        }


        /// <summary>
        /// Replaced wholesale by each Initialize call; the auto-property setter raises nothing, so
        /// the rebuild handler raises the change itself.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }

        private void Initialize()
        {

            // A new save-and-reset command is created on every Initialize, and its
            // RaiseCanExecuteChanged is tied to the device's online state changes.
            var resetCommand = _commandAutoFactory.CreateSaveResetCommand(); 
            _connectDevice.OnlineStateChanged -= resetCommand.RaiseCanExecuteChanged;
            _connectDevice.OnlineStateChanged += resetCommand.RaiseCanExecuteChanged;


            // Base order is download at index 0 and save at index 1, so an inserted autotune step
            // lands between them.
            FlowItems = new FlowCollection
            {
                new CommandFlowItem(
                    Resources.SummaryViewModel_Download_parameters_to_the_drive_Title,
                    string.Empty,
                    new ActionCommand(_coordinatorHelper.DownloadToDrive),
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
                    new ActionCommand(_coordinatorHelper.OpenAutotune),
                    Resources.SummaryViewModel_Autotune_the_drive_Caption,
                    new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Online.png")),
                    false);



            //if closed loop motors are setup, insert an autotune connect step after the download step
            if (_connectDevice.Mode.Value == 1)
            {
                // In mode 1 the first ControlMode parameter model decides: for values other than 2
                // and 5 the flow becomes download, autotune, save; for 2 or 5 it stays at two
                // steps.
                var controlModeParam = _parameterModelFactory.Build<RENLEZA.Aoi.Fields.ApplySetupTab.ControlMode>().First();

                // Removing before adding keeps at most one copy of this handler on that parameter
                // object across repeated Initialize calls.
                controlModeParam.PropertyChanged -= ControlModeParamOnPropertyChanged;
                controlModeParam.PropertyChanged += ControlModeParamOnPropertyChanged;
                if (controlModeParam.Value != (PValue)2m && controlModeParam.Value != (PValue)5m)
                {
                        FlowItems.Insert(1, autoTuneStep);
                }
            }
            else if (_connectDevice.Mode.Value == 3)
            {
                // Mode 3 always gets the autotune step; any other mode keeps only the two base
                // steps.
                FlowItems.Insert(1, autoTuneStep);
            }


        }

        private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // Only changes to Value trigger a rebuild; other property names are ignored.
                Initialize();
                RaisePropertyChanged("FlowItems");
            }
        }
    }
}
