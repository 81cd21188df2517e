/*
 * Overlay configured by its bound tool info to show on a communications timeout for the tool's
 * workspace drive device, titled with the device name. Tuning panel tools turn off both timeout
 * and offline display, while every other tool shows on timeout only. Offline display is off in
 * both cases. A null new value leaves the previous device and settings in place.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Setup.Controls.Devices.Overlays;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Panels;

namespace FenveZa.Setup.Workspaces.DriveSetup.Overlays
{
	public class TimeoutOverlay : OnlineDeviceOverlay 
	{
		public FenveZa.Setup.Tools.IToolInfo ToolInfo
		{
			get { return (FenveZa.Setup.Tools.IToolInfo)GetValue(ToolInfoProperty); }
			set { SetValue(ToolInfoProperty, value); }																				
		}

		public static readonly DependencyProperty ToolInfoProperty = DependencyProperty.Register("ToolInfo", typeof(FenveZa.Setup.Tools.IToolInfo), typeof(TimeoutOverlay), new PropertyMetadata(null, OnToolInfoChanged));

		//attach to our UserControl instance
		private static void OnToolInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is TimeoutOverlay ctrl)
				ctrl.OnToolInfoChanged(e.OldValue as IToolInfo, e.NewValue as IToolInfo);	
		}
		
		/// <summary>
		/// The old value is not used, and Device is overwritten only when a new tool info arrives.
		/// </summary>
		private void OnToolInfoChanged(IToolInfo oldToolInfo, IToolInfo newToolInfo)
		{
			if (newToolInfo != null)
			{
				if (newToolInfo is TuningPanelToolInfo)
				{
					ShowOverlayOnTimeout = false;
					ShowOverlayWhenOffline = false;
				}
				else
				{
					ShowOverlayOnTimeout = true;
					ShowOverlayWhenOffline = false;
				}
				
				
				Device = GetDeviceToGoOnline(newToolInfo);
				Orientation = Orientation.Vertical;
				// If the device or its classifier is missing, a null name is passed, which
				// string.Format renders as empty text.
				Header = string.Format(Properties.SR.CommsLostOverlay_Title, Device?.Classifier?.DeviceName);
			}
		}
		
		private static FenveZa.Devices.IDevice GetDeviceToGoOnline(IToolInfo info)
		{
			if (info != null)
			{
				return info.WorkspaceDrive.Device;
			}

			return null;
		}
	}
}
