/*
 * Defines device list entries: DeviceCategory groups the devices of one DeviceType under that
 * type's description text, while the base defaults to no child collection and always visible.
 */
using FenveZa.Common.Extensions;
using System;
using System.Collections.ObjectModel;

namespace FenveZa.PRG_Viewer.Objects
{
	public class DeviceCategory : DeviceListItem
	{
		public override string Name { get; }

		/// <summary>
		/// An empty category reports itself not visible, so types with no loaded devices drop out
		/// of the list.
		/// </summary>
		public override bool IsVisible => this.Devices.Count > 0;

		public override ObservableCollection<PRGViewerDevice> Devices { get; }

		public DeviceCategory(DeviceType type)
		{
			this.Type = type;
			this.Devices = new ObservableCollection<PRGViewerDevice>();
			this.Name = type.GetDescription();
		}
	}

	public abstract class DeviceListItem
	{
		public abstract string Name { get; }

		public virtual DeviceType Type { get; protected set; }
		public virtual bool IsVisible => true;

		public virtual ObservableCollection<PRGViewerDevice> Devices => null;
	}
}
