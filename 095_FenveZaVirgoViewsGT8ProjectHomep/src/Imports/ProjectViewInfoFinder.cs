/*
 * Exports, under the project homepage view-info-finder contract name, a finder for
 * IProjectHomepageView view infos, with one new instance per import.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.GT8.SharedHomepage.Imports;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Imports
{
  [Export("Virgo.Views.GT8.ProjectHomepage.ViewInfoFinder", typeof(IViewInfoFinder))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ProjectViewInfoFinder : ViewInfoFinder<IProjectHomepageView>
  {
  }
}
