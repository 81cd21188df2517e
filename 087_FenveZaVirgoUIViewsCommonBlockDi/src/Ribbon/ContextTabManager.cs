/*
 * Builds a ribbon context tab the first time it is requested and caches it. The tab holds one
 * group of buttons for back navigation, zoom in, zoom out, zoom to fit and a diagram-key toggle.
 * Each button's command is routed to whichever block diagram host is currently assigned to this
 * manager. Every handler checks that host for null, so the commands do nothing, and their
 * can-execute checks return false, until the host property is set. Because the part is non-shared,
 * each import gets its own manager and its own tab.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Ribbon
{
	[Export, PartCreationPolicy(CreationPolicy.NonShared)]
	internal class ContextTabManager
	{
		/// <summary>
		/// Stays null until ContextTab is first read, then keeps the one tab built by
		/// CreateContextTab.
		/// </summary>
		private IRibbonContextTabCollection _contextTab;

		[Import]
		private IRibbonItemFactory _ribbonItemFactory;

		internal IRibbonContextTabCollection ContextTab
		{
			get
			{
				if (_contextTab == null)
				{
					_contextTab = CreateContextTab();
				}

				return _contextTab;
			}
		}

		/// <summary>
		/// Set from outside; the handlers read it on every call, so assigning another host
		/// redirects all buttons without rebuilding the tab.
		/// </summary>
		internal BlockDiagramWinFormsHost BlockDiagramWinFormsHost { get; set; }

		private IRibbonContextTabCollection CreateContextTab()
		{
			IRibbonButtonControl button;
			// Resolved from the container here, so this instance creates every item below,
			// whatever the import supplied.
			_ribbonItemFactory = IoC.GetInstance<IRibbonItemFactory>();

			var contextTab = _ribbonItemFactory.Create<IRibbonContextTabCollection>(SR.BlockDiagramRibbonMenu);
			contextTab.Color = System.Windows.Media.Colors.Yellow;

			var tabNavigation = _ribbonItemFactory.Create<IRibbonTab>(SR.BlockDiagramSubMenu);

			var blockDiagramsGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.BlockDiagramGroupMenu);

			// The one button variable is reused, and each instance is added to the group before
			// the variable is reassigned.
			button = _ribbonItemFactory.Create<IRibbonButtonControl>(SR.NavigateBack);
			button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/back.png");
			button.Command = new DelegateCommand(NavigateBack, CanNavigateBack);
			blockDiagramsGroup.Add(button);

			button = _ribbonItemFactory.Create<IRibbonButtonControl>(SR.ZoomIn);
			button.Command = new DelegateCommand(ZoomIn, CanZoomIn);
			button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/zoom_in.png");
			blockDiagramsGroup.Add(button);

			button = _ribbonItemFactory.Create<IRibbonButtonControl>(SR.ZoomOut);
			button.Command = new DelegateCommand(ZoomOut, CanZoomOut);
			button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/zoom_out.png");
			blockDiagramsGroup.Add(button);

			button = _ribbonItemFactory.Create<IRibbonButtonControl>(SR.ZoomToFit);
			button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/zoom_best_fit.png");
			// Unlike the other buttons, zoom to fit gets no can-execute delegate.
			button.Command = new DelegateCommand(ZoomReset);
			blockDiagramsGroup.Add(button);

			var toggleButton = _ribbonItemFactory.Create<IRibbonToggleButtonControl>(SR.DiagramKey);
			toggleButton.Command = new DelegateCommand<QuaneniaSoftware.Windows.Controls.Ribbon.Input.CheckableCommandParameter>(ShowDiagramKey,
																															   CanShowDiagramKey);
			toggleButton.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/key.png");
			blockDiagramsGroup.Add(toggleButton);

			// The group goes into the tab and the tab into the context tab, so the returned
			// collection holds the whole tree.
			tabNavigation.Add(blockDiagramsGroup);
			contextTab.Add(tabNavigation);

			return contextTab;
		}

		private bool CanZoomIn()
		{
			return BlockDiagramWinFormsHost != null && BlockDiagramWinFormsHost.CanZoomIn();
		}

		private void ZoomIn()
		{
			if (BlockDiagramWinFormsHost != null)
			{
				BlockDiagramWinFormsHost.ZoomIn();
			}
		}

		private bool CanZoomOut()
		{
			return BlockDiagramWinFormsHost != null && BlockDiagramWinFormsHost.CanZoomOut();
		}

		private void ZoomOut()
		{
			if (BlockDiagramWinFormsHost != null)
			{
				BlockDiagramWinFormsHost.ZoomOut();
			}
		}

		private void ZoomReset()
		{
			if (BlockDiagramWinFormsHost != null)
			{
				BlockDiagramWinFormsHost.ZoomReset();
			}
		}

		private bool CanNavigateBack()
		{
			return BlockDiagramWinFormsHost != null && BlockDiagramWinFormsHost.CanNavigateBack();
		}

		private void NavigateBack()
		{
			if (BlockDiagramWinFormsHost != null)
			{
				BlockDiagramWinFormsHost.NavigateBack();
			}
		}

		private void ShowDiagramKey(QuaneniaSoftware.Windows.Controls.Ribbon.Input.CheckableCommandParameter ccp)
		{
			if (BlockDiagramWinFormsHost != null)
			{				
				//if the button is checked it's value will be false
				BlockDiagramWinFormsHost.ShowKey(ccp.IsChecked == false);
			}
		}

		/// <summary>
		/// Besides answering can-execute, this keeps the toggle in step with the host: it marks the
		/// parameter handled and copies the host's current key state into IsChecked. While the key
		/// is showing, the button stays enabled even if the host reports it cannot show the key, so
		/// a showing key can still be switched off.
		/// </summary>
		private bool CanShowDiagramKey(QuaneniaSoftware.Windows.Controls.Ribbon.Input.CheckableCommandParameter ccp)
		{
			if (ccp == null || BlockDiagramWinFormsHost == null)
			{
				return false;
			}

			ccp.Handled = true;
						
			ccp.IsChecked = BlockDiagramWinFormsHost.IsShowingDiagramKey();

			return BlockDiagramWinFormsHost.CanShowDiagramKey() || ccp.IsChecked == true;
		}
	}
}
