/*
 * Exports, under the project homepage command-finder contract name, a finder that asks for the
 * homepage drive commands and no file commands, with each importer getting its own instance.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.GT8.SharedHomepage.Imports;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Imports
{
  [Export("Virgo.Views.GT8.ProjectHomepage.CommandFinder", typeof(ICommandFinder))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ProjectCommandFinder : CommandFinder
  {
    public override string[] DesiredDriveCommandNames => CommandCommandGroupings.HomepageDriveCommandNames.ToArray();

    public override string[] DesiredFileCommandNames => new string[0];
  }
}
