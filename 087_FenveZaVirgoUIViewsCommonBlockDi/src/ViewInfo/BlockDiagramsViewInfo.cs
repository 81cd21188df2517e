/*
 * Describes the block diagrams tool to the host application. It is exported under four contracts
 * and answers with fixed metadata: the view id, the parameter views category, the required host
 * id, manual startup and a single instance. It also decides which devices the view applies to.
 * GetText labels a tree node from a menu passed in the arguments, or from a menu number looked up
 * on the device, and otherwise uses the tool title. The instance holds its own Arguments
 * dictionary and Device reference, and Dispose clears both.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.ViewInfo
{
	/// <summary>
	/// A view info for the block diagrams tool.
	/// </summary>
	[Export(typeof(IViewInfo))]
	[Export(typeof(IDeviceViewInfo))]
	[Export(typeof(IProjectActivityView))]
	[Export(typeof(IProjectTreeView))]
	public class BlockDiagramsViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectActivityView, IViewInfo2, IViewInfoContextualData
	{
		private IDevice _device;
		private string _disabledText;

		public BlockDiagramsViewInfo()
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/BlockDiagramsIcon.png");

			ToolTip = SR.ToolDescription;
			// The visual structure carries itself as its data object, so consumers of DataObject
			// get this view info back.
			DataObject = this;

			// Arguments is never null after construction; it starts empty and Dispose clears it.
			Arguments = new Dictionary<string, object>();
		}

		public override string Text
		{
			get
			{
				return SR.ToolTitle;
			}
		}

		/// <summary>
		/// Releases the argument entries and the device reference before the base disposal runs.
		/// </summary>
		public override void Dispose()
		{
			Arguments.Clear();
			Device = null;
			base.Dispose();
		}


		#region Implementation of IDeviceViewInfo

		public ViewDataMode DataMode
		{
			get
			{
				return ViewDataMode.Parameter;
			}
		}

		public string DeviceFamily
		{
			get
			{
				return "All";
			}
		}

		/// <summary>
		/// A null device is never applicable; any other device is applicable unless its classifier
		/// family value equals 500, so a family of 500 gives false and any other family gives true.
		/// </summary>
		public bool IsViewApplicableForDevice(IDevice device)
		{
			bool isViewApplicable = device != null;
			if (device != null)
			{
				isViewApplicable &= device.Classifier.Family.Value != 500;
			}

			return isViewApplicable;
		}

		public IEnumerable<DeviceModes> CompatibleModes
		{
			get
			{
				return new List<DeviceModes> { DeviceModes.All };
			}
		}

		public bool AllowMultipleOpen
		{
			get
			{
				return false;
			}
		}

		public string Description
		{
			get
			{
				return FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings.SR.ToolDescription;
			}
		}

		public string ProviderName
		{
			get
			{
				return "MEFViewProvider";
			}
		}

		public ViewStartup StartupOption
		{
			get
			{
				return ViewStartup.Manual;
			}
		}

		public string ViewId
		{
			get
			{
				return "Virgo.UI.Views.Common.BlockDiagrams";
			}
		}

		/// <summary>
		/// Every assignment raises change notification, even when the value is unchanged, so a
		/// bound disabled message refreshes.
		/// </summary>
		public string DisabledText
		{
			get { return _disabledText; }
			set
			{
				_disabledText = value;
				RaisePropertyChanged("DisabledText");
			}
		}

		#endregion

		#region Implementation of IProjectTreeView

		/// <summary>
		/// Sort position of this view within the "Root.ParameterViews" category returned below.
		/// </summary>
		public int CategoryIndex
		{
			get { return 20; }
		}

		public string Category
		{
			get { return "Root.ParameterViews"; }
		}

		public IDictionary<string, object> Arguments { get; private set; }

		public HostViewHeaderSize HostViewHeaderSize
		{
			get { return HostViewHeaderSize.Small; }
		}

		public string RequiredViewHostId
		{
			get { return "Virgo.UI.Hosts.FilteredViewHost"; }
		}

		public ViewTitleFormat TitleFormat
		{
			get { return ViewTitleFormat.Generic; }
		}

		/// <summary>
		/// Plain field-backed property with no change notification; Dispose resets it to null.
		/// </summary>
		public IDevice Device
		{
			get
			{
				return _device;
			}
			set
			{
				_device = value;
			}
		}

		/// <summary>
		/// The menu object argument wins over the menu number argument because of the else-if: if
		/// the menu key is present but holds no IMenu, the number is not consulted and the tool
		/// title is returned. A number is only resolved when it has a value and a device is given,
		/// e.g. number 4 is looked up through device.Menu(4) and formatted with its identifier and
		/// caption.
		/// </summary>
		public string GetText(IDevice device, object context, IDictionary<string, object> arguments)
		{
			if (arguments.ContainsKey(BlockDiagramHelper.MenuFilterArgument))
			{
				IMenu menu = arguments[BlockDiagramHelper.MenuFilterArgument] as IMenu;

				if (menu != null)
				{
					return string.Format(FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings.SR.MenuNodeFormat, menu.Identifier, menu.Caption);
				}
			}
			else if (arguments.ContainsKey(BlockDiagramHelper.MenuNumberFilterArgument))
			{
				int? menuNumber = (int?)arguments[BlockDiagramHelper.MenuNumberFilterArgument];

				if (menuNumber.HasValue && device != null)
				{
					IMenu menu = device.Menu(menuNumber.Value);
					return string.Format(FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings.SR.MenuNodeFormat, menu.Identifier, menu.Caption);
				}
			}

			return Text;
		}

		/// <summary>
		/// The tooltip ignores device, context and arguments and is always the tool description.
		/// </summary>
		public string GetToolTip(IDevice device, object context, IDictionary<string, object> arguments)
		{
			return Description;
		}

		#endregion
	}
}
