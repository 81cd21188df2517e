using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Parameters;
using FenveZa.Service.Files.Filestore.Commands;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore.Strings;
using FenveZa.Services.UI.Views;
using FenveZa.Transfers;

namespace FenveZa.Services.Files.Filestore.Commands.Files
{
    /// <summary>
    /// Saves the drive's values as a new parameter file in the drive's parameter file store, named after the drive and
    /// the time, then opens it in the parameter file editor. The parameter is the drive, or a dictionary with the drive
    /// under "Device" and whether to open the editor under "OpenEditorAfter" (opened when not given).
    /// </summary>
    [ExportCommand("Project")]
    internal class NewParameterFileCommand : FileStoreBaseCommand
    {
        private const string ParFileEditorInfo = "Virgo.UI.Views.Common.ParameterFileEditor";

        [Import]
        private IParameterFileService _parameterFileService;

        [Import]
        private ITransferFileSaver _fileSaver;

        [Import("Virgo.Activity.Project.ViewManager")]
        private IViewManager _viewManager;

        public NewParameterFileCommand()
            : base(SR.NewParameterFileCommandTitle, "Features.Filestore.NewParameterFile", typeof(FileStoreBaseCommand))
        {
        }

        /// <summary>
        /// After the drive's dashboard (5), which a drive's double-click in the project tree runs, beside loading a file's
        /// values into the drive (51).
        /// </summary>
        public override int SortIndex => 50;

        protected override bool OnIsAvailable(CommandContext commandContext) => Store(Device(commandContext.Parameter)) != null;

        protected override bool OnCanExecute(CommandContext commandContext) => OnIsAvailable(commandContext);

        protected override void OnExecute(CommandContext commandContext)
        {
            var device = Device(commandContext.Parameter);
            var store = Store(device);
            if (store == null)
            {
                return;
            }

            string name = Path.Combine(store.Path, _fileSaver.SanitizeFileName(device.DisplayName ?? device.Classifier.DeviceName) + DateTime.Now.ToString(" (yyyy-MM-dd HHmm)"));
            string path = name + ParameterFileExtensions.ParameterFile;
            for (int i = 2; File.Exists(path); i++)
            {
                path = name + " " + i + ParameterFileExtensions.ParameterFile;
            }

            if (_parameterFileService.CreateParameterFileFromDevice(device).SaveAs(path) != ParameterFileStatus.Ok)
            {
                MessageDialog.Error(string.Format(SR.NewParameterFileSaveFailedMessage, path));
                return;
            }

            if (!store.IsMonitoring)
            {
                store.Refresh();
            }

            var arguments = commandContext.Parameter as IDictionary<string, object>;
            var viewInfo = _viewManager.GetViewInfo<IViewInfo2>(ParFileEditorInfo);
            if (viewInfo != null && !(arguments != null && arguments.TryGetValue("OpenEditorAfter", out object open) && Equals(open, false)))
            {
                device.LaunchView(viewInfo, new Dictionary<string, object> { { "File", path } });
            }
        }

        private static IDevice Device(object parameter) =>
            (parameter as IDictionary<string, object>) is { } arguments && arguments.TryGetValue("Device", out object device)
                ? device as IDevice : DeviceControlCommand.GetDevice(parameter);

        private static IFilestoreService Store(IDevice device) =>
            device?.TryGetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.ParameterFileStore)?.Filestore;
    }
}
