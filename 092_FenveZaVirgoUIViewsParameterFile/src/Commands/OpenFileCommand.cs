using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Files;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.Commands
{
    /// <summary>
    /// Opens a parameter or macro file object in the parameter file editor, for the drive above it (a media card file's
    /// parent is the drive, a project tree file's is its store folder). Callers look it up by name (the media card
    /// manager, and the project tree on a file's double-click); it is offered in no menu.
    /// </summary>
    [ExportCommand]
    internal class OpenFileCommand : Command
    {
        private const string ParFileEditorInfo = "Virgo.UI.Views.Common.ParameterFileEditor";

        [Import("Virgo.Activity.Project.ViewManager")]
        private IViewManager _viewManager;

        public OpenFileCommand()
            : base(string.Empty, "Views.ParameterFileEditor.OpenFile", typeof(OpenFileCommand))
        {
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is IFileObject file && file.RecursiveParentLookup<IDevice>() != null
                && (file.FileTypeHint == KnownFileTypes.ParameterFile || file.FileTypeHint == KnownFileTypes.MacroParameterFile);
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var file = commandContext.Parameter as IFileObject;
            var device = file.RecursiveParentLookup<IDevice>();
            var viewInfo = _viewManager.GetViewInfo<IViewInfo2>(ParFileEditorInfo);
            if (device == null || viewInfo == null)
            {
                return;
            }

            // The editor opens the file object passed under its file argument and then allows no other file.
            device.LaunchView(viewInfo, new Dictionary<string, object> { { ParFileHelper.FileArgument, file } });
        }
    }
}
