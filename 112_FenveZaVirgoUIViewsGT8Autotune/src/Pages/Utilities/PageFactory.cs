/*
 * Supplies the autotune wizard's pages by overriding the base factory's page hook. Each time the
 * hook runs, it adds one new view model per page.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.Utilities
{
	public class PageFactory : PageFactoryBase
	{
		protected override void AddPages(PageCollection pages)
		{
			// The order of the Add calls sets the page order in the collection: configuration,
			// then preconditions, run and results.
			pages.Add(new ConfigPageViewModel());
			pages.Add(new PreconditionsPageViewModel());
			pages.Add(new RunPageViewModel());
			pages.Add(new ResultsPageViewModel());
		}
	}
}
