/*
 * A collapsible side panel of tuning tabs for a scope tool that can be docked on either side and
 * lays out its tab control by its aspect ratio. The constructor takes the scope definition and
 * test-move controller from the tool, builds the tab collection from the controller, and wires
 * each tuning tab's inertia-autotune command to open the motor-load inertia tool in the parent
 * workspace. Hiding switches the width between 36 and 330 and writes the state back to the scope
 * definition. Docking toggles PanelIndex, and both actions then refresh the caret icon and its
 * mirroring. Render size changes recompute the orientation, which rearranges the grid rows and
 * columns, and closing disposes the tab collection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Controls.Scope;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning;
using FenveZa.Setup.Controls.Scope.TestMoves;
using FenveZa.Setup.Resources.Common;
using FenveZa.Setup.Resources.Common.Images;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Inertia;
using Orientation=System.Windows.Controls.Orientation;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Panels
{
	public partial class TuningPanel
	{

		/// <summary>
		/// Starts at Horizontal, the enum's zero value, so an unchanged first result would skip the
		/// Orientation setter and its layout work.
		/// </summary>
		private Orientation _orientation;

		private ImageSource ExpandIcon;
		private ImageSource ContractIcon;

		private ImageSource _caretImage;

		private ScopeDefinition _scopeDefinition;

		/// <summary>
		/// Null when ToolInfo is any other type; OpenIntertiaAutotuneTool checks for that before
		/// use.
		/// </summary>
		private TuningPanelToolInfo TuningToolInfo => ToolInfo as TuningPanelToolInfo;

		public TestMoveController TestMoveController
		{
			get;
		}

		public ProfileSettings ProfileSettings
		{
			get;
		}

		public PerformanceTabCollection AllTabs
		{
			get;
		}

		public ImageSource CaretImage
		{
			get => _caretImage;
			set
			{
				if (_caretImage != value)
				{
					_caretImage = value;
					OnPropertyChanged(nameof(CaretImage));
				}
			}
		}

		private Image ButtonImage => ExpanderButtonImage;

		/// <summary>
		/// Widths the HidePanel setter switches between: 36 when hidden, 330 when shown.
		/// </summary>
		private int CollapsedWidth { get; } = 36;
		private int ExpandedWidth { get; } = 330;

		private bool _hidePanel;

		public bool HidePanel
		{
			get => _hidePanel;
			set
			{
				// Equal values return early, so neither Width nor the notification changes; a
				// constructor argument of false therefore leaves Width as it was.
				if (_hidePanel == value) return;
				_hidePanel = value;
				Width = _hidePanel ? CollapsedWidth : ExpandedWidth;
				OnPropertyChanged(nameof(HidePanel));
			}
		}

		public Orientation Orientation
		{
			get => _orientation;
			private set
			{
				if (value == _orientation) return;
				_orientation = value;
				SetControlOrientation(value);
				OnPropertyChanged(nameof(Orientation));
			}
		}

		public ICommand DockCommand { get; }
		public ICommand HidePanelCommand { get; }

		public TuningPanel(TuningPanelToolInfo info, bool hidePanel) : base(info)
		{
			// A null info, or one without a scope tool, leaves the definition, controller,
			// settings and tabs unset, and the tab loop below is skipped.
			ScopeTool tool = info?.ScopeTool;
			if (tool != null)
			{
				_scopeDefinition = info.ScopeTool.ScopeDefinition;
				TestMoveController = tool.TestMoveController;
				ProfileSettings = TestMoveController?.Settings;
				AllTabs = new PerformanceTabCollection(TestMoveController);
			}
			if (AllTabs != null)
			foreach (TuningTab tuningTab in AllTabs.GetTuningTabs())
			{
				tuningTab.OpenIntertiaAutotuneCommand = new DelegateCommand(OpenIntertiaAutotuneTool);
			}

			// Before InitializeComponent: the buttons bind these once (they raise no change notification).
			DockCommand = new DelegateCommand(OnDock);
			HidePanelCommand = new DelegateCommand(OnHide);
			InitializeComponent();
			HidePanel = hidePanel;
			ContractIcon = CommonImageToSourceConverter.ToImageSource(CommonImages.PerformanceArrowLeft16);
			ExpandIcon = CommonImageToSourceConverter.ToImageSource(CommonImages.PerformanceArrowRight16);
			// The icons are loaded just above because SetCaretImage picks between them.
			SetCaretImage();
			// Before layout ActualWidth and ActualHeight are both 0, so CheckOrientation keeps
			// Horizontal and the setter does nothing; force applies the grid layout once anyway.
			CheckOrientation(force: true);

        }

		public void OpenIntertiaAutotuneTool()
		{
			if (TuningToolInfo != null)
			{
				IWorkspaceDrive parentWorkspace = TuningToolInfo.WorkspaceDrive;
				if (parentWorkspace != null)
				{
					// Looks the tool up by its GUID; if the workspace has no such tool, nothing
					// opens.
					IToolInfo toolInfo = parentWorkspace.Tools.FindTool(MotorLoadInertiaToolFactory.MotorLoadInertiaToolGuid);
					if (toolInfo != null) parentWorkspace.OpenTool(toolInfo);
				}
			}
		}

		private void FlipImage(bool flip)
		{
			// ScaleX of -1 mirrors the caret image horizontally, and 1 restores it.
			ScaleTransform transform = new ScaleTransform() { ScaleX = flip ? -1 : 1 };
			ButtonImage.RenderTransform = transform;
		}

		private void SetCaretImage()
		{
			CaretImage = _hidePanel ? ExpandIcon : ContractIcon;
			// Index 0 mirrors the arrow and any other index shows it as drawn, so its direction
			// follows the dock side.
			bool flip = TuningToolInfo.PanelIndex == 0;
			FlipImage(flip);
		}

		private void OnDock()
		{
			// 0 becomes 2 and every other value becomes 0, e.g. 2 → 0 and 1 → 0.
			TuningToolInfo.PanelIndex = TuningToolInfo.PanelIndex == 0 ? 2 : 0;
			SetCaretImage();
		}

		private void OnHide()
		{
			HidePanel = !_hidePanel;
			// The new hidden state is stored in the scope definition; this assumes the constructor
			// found a scope tool.
			_scopeDefinition.HideTuningPanel = _hidePanel;
			SetCaretImage();
		}


		#region Base overrides

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			CheckOrientation();
			base.OnRenderSizeChanged(sizeInfo);
		}

		public override void OnControlClosed()
		{
			AllTabs?.Dispose();
			base.OnControlClosed();
		}
		#endregion Base overrides

		private void SetControlOrientation(Orientation orientation)
		{
			switch (orientation)
			{
				case Orientation.Horizontal:
					// Horizontal gives row 0 and column 1 the remaining space and puts the tab
					// control there; the Vertical case below does the same with column 0 and row
					// 1.
					Row1.Height = new GridLength(1, GridUnitType.Star);
					Row2.Height = new GridLength(0, GridUnitType.Auto);
					Col1.Width = new GridLength(0, GridUnitType.Auto);
					Col2.Width = new GridLength(1, GridUnitType.Star);
					MainTabControl.SetValue(Grid.ColumnProperty, 1);
					MainTabControl.SetValue(Grid.RowProperty, 0);
					return;
				case Orientation.Vertical:
					Row1.Height = new GridLength(0, GridUnitType.Auto);
					Row2.Height = new GridLength(1, GridUnitType.Star);
					Col1.Width = new GridLength(1, GridUnitType.Star);
					Col2.Width = new GridLength(0, GridUnitType.Auto);
					MainTabControl.SetValue(Grid.ColumnProperty, 0);
					MainTabControl.SetValue(Grid.RowProperty, 1);
					return;
			}
		}

		private void CheckOrientation(bool force = false)
		{
			// Taller than wide gives Vertical and wider gives Horizontal, e.g. 330×600 gives
			// Vertical; an exact square, such as 0×0, keeps the current value.
			Orientation newOrientation = ActualHeight > ActualWidth ? Orientation.Vertical : ActualWidth > ActualHeight ? Orientation.Horizontal : Orientation;
			Orientation = newOrientation;
			// The setter lays out only on a change, so force reapplies the grid even when the
			// orientation is the same.
			if (force) SetControlOrientation(Orientation);
		}
	}
}
