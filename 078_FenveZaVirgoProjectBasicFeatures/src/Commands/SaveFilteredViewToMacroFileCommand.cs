using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Microsoft.Win32;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.UI.Views;
using NLog;
using SR = FenveZa.Virgo.Project.BasicFeatures.Strings.SR;

namespace FenveZa.Virgo.Project.BasicFeatures.Commands
{
    /// <summary>
    /// Saves the menu that a parameter listing view is filtered to as a macro file. The file is
    /// registered in the drive's macro filestore and opened in the parameter file editor. The
    /// parameter is the listing's view info with its drive and arguments, as the project tree's
    /// menu nodes give it (a <see cref="ViewInfoContext"/>).
    /// </summary>
    [ExportCommand("Project")]
    internal class SaveFilteredViewToMacroFileCommand : Command, IPartImportsSatisfiedNotification
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const string ParFileEditorViewInfo = "Virgo.UI.Views.Common.ParameterFileEditor";

        [Import("Virgo.Activity.Project.ViewManager")]
        internal IViewManager ViewManager { get; private set; }

        [Import(typeof(IParameterFileService))]
        private IParameterFileService _parFileService;

        /// <summary>
        /// Initialises a new instance of the <see cref="SaveFilteredViewToMacroFileCommand" /> class.
        /// </summary>
        public SaveFilteredViewToMacroFileCommand()
            : base(SR.SaveToMacroFile, "SaveFilteredViewToMacroFileCommand", typeof(Command))
        {
        }

        public override int SortIndex => 300;

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            var viewInfo = commandContext.Parameter as ViewInfoContext;
            // All four conditions are needed. Listings without a MenuNumber argument, or any other
            // view id, do not offer the command.
            if (viewInfo != null && viewInfo.Arguments != null &&
                viewInfo.Arguments.ContainsKey("MenuNumber") &&
                viewInfo.ViewInfo?.ViewId == "Virgo.UI.Views.Common.ParameterListings")
            {
                return true;
            }

            return false;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("Saving filter to macro file");

            var viewInfo = commandContext.Parameter as ViewInfoContext;
            if (viewInfo == null)
            {
                Logger.Debug("Command context parameter is not a IDeviceFilterInformation");
                return;
            }

            // Get the device referencd by the filter information
            var device = viewInfo.Device;
            if (device == null)
            {
                Logger.Debug("The underlying device is required to access the filestore");
                return;
            }

            // Get the menu filter via the listing information
            var menuNumber = GetArgument<int?>("MenuNumber", viewInfo.Arguments);
            if (menuNumber == null)
            {
                Logger.Debug("Save to macro only works with menu filters");
                return;
            }

            // Find the filestore
            var macroFilestore = GetDeviceMacroFilestore(device);
            if (macroFilestore == null)
            {
                Logger.Debug("Could not find the drives macro filestore");
                return;
            }

            // Create the parameter file object, this is transient
            // as we wish to save it down without this being managed.
            var parFile = _parFileService.CreateEmptyParameterFile();

            // Get the specific extension
            string extension = ParameterFileExtensions.MacroParameterFile;
            string extensionFilter = ParameterFileExtensions.MacroParameterFileFilterText;

            // Filter the menu and build the parameter file
            var menu = device.Menu(menuNumber.Value);

            // Build the intial name of the file
            string newMacroPath = Path.Combine(macroFilestore.Path, menu.Name + extension);

            // FileName holds the full proposed path. For example, a filestore at D:\Macros and a
            // menu named Motor propose D:\Macros\Motor followed by the macro extension.
            var dialog = new SaveFileDialog
            {
                Filter = extensionFilter,
                InitialDirectory = macroFilestore.Path,
                FileName = newMacroPath
            };

            var result = dialog.ShowDialog();
            // ShowDialog returns bool?. Cancel or null creates and saves nothing.
            if (result != null && result.Value)
            {
                // The user may pick any folder, so the path may lie outside the filestore.
                newMacroPath = dialog.FileName;

                // Set the mode and classifier from the device
                parFile.FileType = ParameterFileType.Standard;
                parFile.Create();

                var optionDevice = device as IOption;
                // For an option, the classifier comes from its parent drive and the menu goes
                // under the option's entry; Mode is not set. For a drive, classifier and mode come
                // from the drive and the menu goes at top level. Any other device gets a file with
                // no menu.
                if (optionDevice != null && optionDevice.ParentDrive != null)
                {
                    parFile.Classifier = optionDevice.ParentDrive.Classifier;
                    var newOption = parFile.AddOption(device, false);
                    newOption.AddMenu(menu);
                }
                else if (device is IDrive)
                {
                    parFile.Classifier = device.Classifier;
                    parFile.Mode = device.Mode;
                    parFile.AddMenu(menu);
                }

                // Save the parameter file
                parFile.SaveAs(newMacroPath);

                // Add the file to the macro filestore
                if (!macroFilestore.IsLocationInStore(newMacroPath))
                {
                    macroFilestore.AddFile(string.Empty, newMacroPath, true);
                }

                // Rescan if required
                if (!macroFilestore.IsMonitoring)
                {
                    macroFilestore.Refresh();
                }

                // Opens the file at parFile.FullPath, as set by SaveAs, rather than the dialog
                // path.
                LaunchMacroFile(device, parFile.FullPath);
            }
        }

        /// <summary>
        /// A missing key gives default(T), which is null for int?. A present key is cast directly,
        /// so a value of the wrong type throws.
        /// </summary>
        private T GetArgument<T>(string id, IDictionary<string, object> arguments)
        {
            if (arguments.ContainsKey(id))
            {
                return (T)arguments[id];
            }

            return default(T);
        }

        private void LaunchMacroFile(IDevice device, string path)
        {
            // Launch the created macro parameter file
            var file = new FileObject(
                device,
                path,
                KnownFileTypes.ParFile);
            var args = new Dictionary<string, object>
            {
                { "File", file }
            };

            // If the editor view is not registered, the file stays saved but is not opened.
            var viewInfo = ViewManager.GetViewInfo<IViewInfo2>(ParFileEditorViewInfo);
            if (viewInfo != null)
            {
                device.LaunchView(viewInfo, args);
            }
        }

        private static IFilestoreService GetDeviceMacroFilestore(IDevice device)
        {
            // Get a reference to the drive
            IDrive drive = device as IOption != null ? (device as IOption).ParentDrive : device as IDrive;
            if (drive != null)
            {
                // Null when the drive has no provider for the macro filestore.
                var filestoreServiceProvider = drive.TryGetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.MacroFileStore);
                if (filestoreServiceProvider == null)
                {
                    Logger.Debug("IFilestoreServiceProvider could not be for the macro file store");
                    return null;
                }

                return filestoreServiceProvider.Filestore;
            }

            Logger.Debug("No IDrive could be found");
            return null;
        }

        public void OnImportsSatisfied()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images\\NewMacroFileIcon.png");
        }
    }
}
