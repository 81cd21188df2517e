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
    /// Opens a file object (its parent is the drive) in the parameter file editor. Callers look it up by name
    /// (the media card manager opens a card's file this way); it is offered in no menu.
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
            return commandContext.Parameter is IFileObject file && file.Parent is IDevice;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var file = commandContext.Parameter as IFileObject;
            var device = file?.Parent as IDevice;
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
