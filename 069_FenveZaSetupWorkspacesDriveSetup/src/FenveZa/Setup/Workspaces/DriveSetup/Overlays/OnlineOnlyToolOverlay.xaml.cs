/*
 * Overlay configured by its bound tool info. For an online-only tool, it is set to show while the
 * device is offline but not on timeout, targets the tool's workspace drive device, and titles
 * itself with the tool's header. The static dependency-property callback forwards the old and new
 * values to the instance method. Replacing a tool info first clears Device, so a tool of any other
 * online mode leaves the overlay with no device.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.Setup.Controls.Devices.Overlays;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Overlays
{
	public class OnlineOnlyToolOverlay : OnlineDeviceOverlay 
	{
		public FenveZa.Setup.Tools.IToolInfo ToolInfo
		{
			get { return (FenveZa.Setup.Tools.IToolInfo)GetValue(ToolInfoProperty); }
			set { SetValue(ToolInfoProperty, value); }																				
		}

		
		public static readonly DependencyProperty ToolInfoProperty = DependencyProperty.Register("ToolInfo", typeof(FenveZa.Setup.Tools.IToolInfo), typeof(OnlineOnlyToolOverlay), new PropertyMetadata(null, OnToolInfoChanged));

		private static void OnToolInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is OnlineOnlyToolOverlay ctrl)
				ctrl.OnToolInfoChanged(e.OldValue as IToolInfo, e.NewValue as IToolInfo);	
		}
		
		private void OnToolInfoChanged(IToolInfo oldToolInfo, IToolInfo newToolInfo)
		{
			if (oldToolInfo != null)
				Device = null;

			if (newToolInfo != null)
			{
				// The timeout and offline flags and the orientation are set only on this branch.
				// Other tools keep whatever values were set before.
				if (newToolInfo.OnlineMode == ToolOnlineMode.OnlineOnly)
				{
					ShowOverlayOnTimeout = false;
					ShowOverlayWhenOffline = true;
					Device = GetDeviceToGoOnline(newToolInfo);
					Orientation = Orientation.Vertical;
					Header = string.Format(Properties.SR.OnlineOnlyToolOverlay_Title, newToolInfo.Header);
				}
			}
		}

		private static FenveZa.Devices.IDevice GetDeviceToGoOnline(IToolInfo info)
		{
			if (info != null)
			{
				// Expects the tool info to carry a workspace drive.
				return info.WorkspaceDrive.Device;
			}

			return null;
		}
    }
}
