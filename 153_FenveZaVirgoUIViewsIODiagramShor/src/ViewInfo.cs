/*
 * Describes the analog I/O block diagram view to the view system. It uses the same exports,
 * NonShared creation and constructor pattern as DigitalDiagramViewInfo, but has its own icon,
 * strings, view id, MenuNumber 7 and CategoryIndex 210. The digital view admits only two product
 * families, whereas IsViewApplicableForDevice here admits every drive and then excludes a list of
 * products. Device is set from outside and is released by Dispose, together with the Arguments
 * entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.IODiagramShortcuts.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;


namespace FenveZa.Virgo.UI.Views.IODiagramShortcuts
{
	[Export(typeof(IViewInfo))]
	[Export(typeof(IDeviceViewInfo))]
	[Export(typeof(IProjectActivityView))]
	[Export(typeof(IProjectRibbonView))]
	[Export(typeof(IProjectTreeView))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView, IViewInfo2, IViewInfoSharedView
	{
		private IDevice _device;
		private string _disabledText;

		/// <summary>
		/// Description is read here, so the tooltip holds SR.AnalogToolDescription; DataObject
		/// refers back to this instance.
		/// </summary>
		protected ViewInfo()
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/AnalogInputOutputIcon.png");
			Text = SR.AnalogToolTitle;
			ToolTip = Description;
			DataObject = this;

			Arguments = new Dictionary<string, object>
			{
				{"MenuNumber", 7},
			};
		}

		/// <summary>
		/// After Dispose, Arguments is an empty dictionary rather than null, and Device reads null.
		/// </summary>
		public override void Dispose()
		{
			Arguments.Clear();
			_device = null;
			base.Dispose();
		}

		#region IViewInfo

		public string ViewId
		{
			get { return "Virgo.UI.Views.Common.AnalogIOBlock"; }
		}

		public string ViewImplId
		{
			get { return "Virgo.UI.Views.Common.BlockDiagrams"; }
		}

		public ViewStartup StartupOption
		{
			get { return ViewStartup.Eager; }
		}

		public bool AllowMultipleOpen
		{
			get { return false; }
		}

		public string ProviderName
		{
			get { return "MEFViewProvider"; }
		}

		public string DisabledText
		{
			get { return _disabledText; }
			set
			{
				// Notifies listeners on every set, whether or not the value changed.
				_disabledText = value;
				RaisePropertyChanged("DisabledText");
			}
		}
		#endregion

		#region IDeviceViewInfo
		public string Description
		{
			get { return SR.AnalogToolDescription; }
		}

		public IEnumerable<DeviceModes> CompatibleModes
		{
			// A fresh list on each read keeps callers from changing the set that later reads see.
			get { return new List<DeviceModes> { DeviceModes.Development, DeviceModes.Service, DeviceModes.Commissioning }; }
		}

		public ViewDataMode DataMode
		{
			get { return ViewDataMode.Online; }
		}
		/// <summary>
		/// Evaluation stops at the first failing test: a device whose DeviceType is not Drive
		/// returns false without any IsOneOf call. A drive returns true only when IsLanterixDrive
		/// is false and it matches none of the eight listed products, Digitax_STM among them. A
		/// null device or Classifier throws NullReferenceException.
		/// </summary>
		public bool IsViewApplicableForDevice(IDevice device)
		{
			return (device.Classifier.DeviceType == DeviceType.Drive) &&
				   (!device.Classifier.IsOneOf(ProductId.Unidrive_M_S)) &&
				   (!device.Classifier.IsOneOf(ProductId.Unidrive_Hi)) &&
				   (!device.Classifier.IsLanterixDrive()) &&
				   (!device.Classifier.IsOneOf(ProductId.Entri)) &&
				   (!device.Classifier.IsOneOf(ProductId.Servotronix)) &&
				   (!device.Classifier.IsOneOf(ProductId.IMD)) &&
				   (!device.Classifier.IsOneOf(ProductId.SMD)) &&
				   (!device.Classifier.IsOneOf(ProductId.Orion)) &&
				   (!device.Classifier.IsOneOf(ProductId.Digitax_STM));
		}

		public string Category
		{
			get
			{
				return "Root.SetupTools";
			}
		}

		public int CategoryIndex
		{
			get
			{
				return 210;
			}
		}

		public IDevice Device
		{
			get { return _device; }
			set
			{
				_device = value;
			}
		}

		public HostViewHeaderSize HostViewHeaderSize { get { return HostViewHeaderSize.Small; } }

		public ViewTitleFormat TitleFormat { get { return ViewTitleFormat.BreadcrumbRibbonFormat; } }

		/// <summary>
		/// The unique view id of the host view that has to be displayed in order for this view to be shown.
		/// We are sending empty so that any view can host this view. </summary>
		public string RequiredViewHostId
		{
			get { return string.Empty; }
		}
		#endregion

		public IDictionary<string, object> Arguments { get; private set; }

		#region Temporary compatibility with old ViewManager

		/// <remarks>IViewInfo</remarks>
		object IViewInfo.ToolTip
		{
			// Forwards to the inherited ToolTip and ImageUri set in the constructor, so both the
			// interface and the class report the same values.
			get { return ToolTip; }
		}

		/// <remarks>IViewInfo</remarks>
		Uri IViewInfo.ImageUri
		{
			get { return ImageUri; }
		}

		#endregion
	}
}
