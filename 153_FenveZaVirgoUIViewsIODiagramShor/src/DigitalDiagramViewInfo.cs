/*
 * Describes the digital I/O block diagram view to the view system. It is exported through MEF
 * under five view interfaces, and with NonShared creation each import gets its own instance. The
 * constructor fills the inherited visual fields (icon, title, tooltip, data object) and an
 * Arguments dictionary, while fixed getters supply ids, category, startup and mode settings.
 * IsViewApplicableForDevice filters devices by product, and Dispose empties Arguments and drops
 * the device reference.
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
	public class DigitalDiagramViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView, IViewInfo2, IViewInfoSharedView
	{
		private IDevice _device;
		private string _disabledText;

		/// <summary>
		/// Description is read once here, so ToolTip holds SR.DigToolDescription as it was at
		/// construction; DataObject points back at this instance.
		/// </summary>
		protected DigitalDiagramViewInfo()
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DigitalInputOutputIcon.png");
			Text = SR.DigToolTitle;
			ToolTip = Description;
			DataObject = this;

			// MenuNumber is the only entry and stays 8 until Dispose clears the dictionary; the
			// private setter lets only this class replace the dictionary itself.
			Arguments = new Dictionary<string, object>
			{
				{"MenuNumber", 8},
			};
		}

		/// <summary>
		/// Arguments is cleared before base.Dispose runs, so afterwards the dictionary still exists
		/// but is empty, and Device reads null.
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
			get { return "Virgo.UI.Views.Common.DigitalIOBlock"; }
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
			// Change notification fires on every set, even when the new value equals the old one.
			set
			{
				_disabledText = value;
				RaisePropertyChanged("DisabledText");
			}
		}
		#endregion

		#region IDeviceViewInfo
		public string Description
		{
			get { return SR.DigToolDescription; }
		}

		public IEnumerable<DeviceModes> CompatibleModes
		{
			// A new list is built on each read, so a caller that changes it does not affect what
			// later reads return.
			get { return new List<DeviceModes> { DeviceModes.Development, DeviceModes.Service, DeviceModes.Commissioning }; }
		}

		public ViewDataMode DataMode
		{
			get { return ViewDataMode.Online; }
		}
		/// <summary>
		/// Accepts Unidrive M and Digitax ST only, then removes LANTERIX drives and the IMD, SMD and
		/// Orion products. Throws if device or its Classifier is null.
		/// </summary>
		public bool IsViewApplicableForDevice(IDevice device)
		{
			return (device.Classifier.IsOneOf(ProductId.Unidrive_M) ||
				device.Classifier.IsOneOf(ProductId.Digitax_ST))
				&& !device.Classifier.IsLanterixDrive()
				&& !device.Classifier.IsOneOf(ProductId.IMD)
				&& !device.Classifier.IsOneOf(ProductId.SMD)
				&& !device.Classifier.IsOneOf(ProductId.Orion);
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
				// Shares the Root.SetupTools category with ViewInfo, which uses 210.
				return 220;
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
			// These explicit implementations forward to the inherited ToolTip and ImageUri set in
			// the constructor, so callers using the IViewInfo interface get the same values as
			// callers using the class.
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
