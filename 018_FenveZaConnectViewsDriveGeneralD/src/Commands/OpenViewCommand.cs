/*
 * Builds a tool command that opens a view for a device. Running it with a device asks that device
 * for its view-launch command. The device's command is then run with a ViewInfoContext that pairs
 * the stored view info with the device.
 */
using System;
using System.Windows.Input;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Commands;
using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    /// <summary>
    /// A tool that opens another workspace from a workspace.
    /// </summary>
    public class OpenViewCommand : IToolCommand
    {
        private readonly IViewInfo _viewInfo;

        public string InternalName => typeof(OpenViewCommand).FullName;

        public ICommand Command { get; }

        public object Header { get; }

        /// <summary>
        /// Tools are ordered by the view's category index, and a null view info sorts as 0.
        /// </summary>
        public int SortIndex => _viewInfo?.CategoryIndex ?? 0;
        public Uri ImageUri => _viewInfo?.ImageUri;

        /// <summary>
        /// With a null view info, Header and Command both stay null, so there is nothing to
        /// execute.
        /// </summary>
        public OpenViewCommand(IViewInfo viewId)
        {
            _viewInfo = viewId;
            if (_viewInfo != null)
            {
                Header = _viewInfo.Text;
                Command = new DelegateCommand<object>(OnOpenView, OnCanOpenView);
            }
        }

        private bool OnCanOpenView(object parameter)
        {
            // Any non-null parameter enables the command, including a parameter that OnOpenView
            // then ignores.
            return parameter != null;
        }

        private void OnOpenView(object parameter)
        {
            // A non-device parameter does nothing, and a device without a launch command does
            // nothing as well.
            if (parameter is IDevice device)
            {
                var command = device.GetViewLaunchCommand();
                command?.Execute(new ViewInfoContext(_viewInfo, device));
            }
        }

        public bool IsAvailable(object parameter)
        {
            // Reports available for every parameter, so enablement depends only on OnCanOpenView.
            return true;
        }
    }
}
