/*
 * Shell command, exported for the Project context, that opens a parameter listing view over an XML
 * listing file in the project tree. The shell offers it only when the command parameter is an
 * IFileObject hinted as an XML listing. On execution it checks that the file is still on disk,
 * walks up the tree to the owning device, and hands a view context carrying the file to that
 * device's view launch command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils;
using FenveZa.ActivityShell.Commands;
using FenveZa.Services.Files;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewInfo;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;
using System.IO;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Devices;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
    [ExportCommand("Project")]
    class OpenCustomListViewer : Command
    {
        private Uri _imageUri;

        public OpenCustomListViewer()
            : base(SR.OpenTitle, "Views.ParameterLists.ViewCustomList", typeof(Command))
        {
        }

        public override bool HasImage => true;

        /// <summary>
        /// The pack URI is built on the first read and cached in _imageUri, so later reads return
        /// the same instance.
        /// </summary>
        public override Uri ImageUri => _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenFolder.png"));

        public override int SortIndex => 200;

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is IFileObject;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            IFileObject file = commandContext.Parameter as IFileObject;
            if (file == null)
            {
                return false;
            }
            return file.FileTypeHint == KnownFileTypes.XmlListing;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            IFileObject file = commandContext.Parameter as IFileObject;
            if (file != null)
            {
                // The file object can remain in the tree after its file is gone from disk; in that
                // case the user is warned and no view is opened.
                if (!File.Exists(file.FilePath))
                {
                    FenveZa.ActivityShell.Contracts.UI.MessageDialog.Warning(SR.SelectedFileNotExistMsg);
                    return;
                }

                // If no ancestor device is found the command ends silently, because the view
                // context below is built around a device.
                var device = file.RecursiveParentLookup<IDevice>();
                if (device != null)
                {
                    // The file reaches the listing view only through this dictionary, stored under
                    // the CustomList key.
                    Dictionary<string, object> extendedProps = new Dictionary<string, object>()
                    {
                        { ParameterListingsViewIdentifiers.CustomList, file }
                    };
                    var viewContext = new ViewInfoContext(new ParameterListingsViewInfo(), device, extendedProps);
                    var launch = device.GetViewLaunchCommand();
                    // A device that returns no launch command makes execution a no-op.
                    launch?.Execute(viewContext);
                }
            }
        }
    }
}
