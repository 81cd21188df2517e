/*
 * Base tree item that supplies the launch command for a device's views. The command runs
 * DoExecuteLaunchView, which hands a ViewInfoContext or a bare IViewInfo to ViewLauncher. It is
 * gated by DoCanExecuteLaunchView, which allows only device view infos whose compatible modes and
 * data mode fit the device. When it refuses a ViewInfoContext, it records the reason on the
 * context for callers to read. Dispose drops the command and device references.
 */
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    /// <summary>
    /// Drive dashboard information container
    /// Contains the navigation pane items and the options
    /// </summary>
    public abstract class DeviceViewData : CTItem, IViewLaunchCommandProvider
    {
        private IDevice _device;

        private ICommand _launchViewCommand;

        protected DeviceViewData(IDevice device)
        {
            Requires.NotNull(device, "device");

            // Can-execute reads _device, so it returns false for every parameter once Dispose has
            // cleared the field.
            _launchViewCommand = new DelegateCommand<object>(
                DoExecuteLaunchView,
                DoCanExecuteLaunchView);

            _device = device;
        }

        /// <summary>
        /// Get the device
        /// </summary>
        protected IDevice Device
        {
            get { return _device; }
        }

        protected void DoExecuteLaunchView(object param)
        {
            // ViewInfo nav
            var viewInfoContext = param as ViewInfoContext;
            if (viewInfoContext != null)
            {
                // A device carried by the context takes precedence, with the owning device as
                // fallback. Arguments are passed on only along this path.
                ViewLauncher.LaunchView(
                    viewInfoContext.ViewInfo,
                    viewInfoContext.Device ?? Device,
                    viewInfoContext.Arguments);
                return;
            }

            if (param is IViewInfo)
            {
                ViewLauncher.LaunchView((IViewInfo)param, Device);
            }

        }

        private bool DoCanExecuteLaunchView(object param)
        {
            if (_device != null)
            {
                // The view info may come wrapped in a context or be the parameter itself. A plain
                // IViewInfo that is not an IDeviceViewInfo ends at the final false.
                IDeviceViewInfo deviceViewInfo;
                var viewInfoContext = param as ViewInfoContext;
                if (viewInfoContext != null)
                {
                    deviceViewInfo = viewInfoContext.ViewInfo as IDeviceViewInfo;
                }
                else
                {
                    deviceViewInfo = param as IDeviceViewInfo;
                }

                if (deviceViewInfo != null)
                {
                    // Check compatability
                    if (!IsCompatibleMode(_device, deviceViewInfo))
                    {
                        // A reason can be recorded only when a context was passed. A bare view
                        // info just gets false.
                        if (viewInfoContext != null)
                        {
                            viewInfoContext.UnavailableReason = ViewUnavailableReason.Incompatiable;
                        }
                        return false;
                    }

                    // Check data mode availability
                    if (deviceViewInfo.DataMode == ViewDataMode.Online)
                    {
                        // Check we are online
                        if (_device.OnlineState != OnlineState.Online)
                        {
                            // Any state other than Online fails an online-only view, and the
                            // reason given is Offline.
                            if (viewInfoContext != null)
                            {
                                viewInfoContext.UnavailableReason = ViewUnavailableReason.Offline;
                            }
                            return false;
                        }
                    }
                    else if (deviceViewInfo.DataMode == ViewDataMode.Offline)
                    {
                        // Check we are offline
                        if (_device.OnlineState != OnlineState.Offline)
                        {
                            // An offline-only view fails unless the device is exactly Offline, and
                            // the reason is again Offline.
                            if (viewInfoContext != null)
                            {
                                viewInfoContext.UnavailableReason = ViewUnavailableReason.Offline;
                            }
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        private static bool IsCompatibleMode(IDeviceConfiguration device, IDeviceViewInfo deviceViewInfo)
        {
            // If we have no compatable modes, then all modes are valid
            if (deviceViewInfo.CompatibleModes == null)
            {
                // A null list means no mode restriction. An empty list, by contrast, matches
                // nothing below.
                return true;
            }

            // Check for device compatibility
            if (device == null || device.Mode == null)
            {
                // A restricted view cannot match a device that has no mode.
                return false;
            }

            // NoMode in the list accepts any device that has a mode. Otherwise each value is
            // compared as an integer with Mode.Value; for example, a listed value of 2 matches a
            // device whose Mode.Value is 2.
            return deviceViewInfo.CompatibleModes.Any(cm => cm == Services.UI.Views.DeviceModes.NoMode || (int)cm == device.Mode.Value);
        }

        /// <summary>
        /// Get the launch command
        /// </summary>
        public ICommand LaunchCommand
        {
            get { return _launchViewCommand; }
        }

        /// <summary>
        /// Resources cleanup
        /// </summary>
        public override void Dispose()
        {
            _launchViewCommand = null;
            _device = null;

            base.Dispose();
        }
    }
}
