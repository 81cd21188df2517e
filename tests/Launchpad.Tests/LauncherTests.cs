/*
 * Tests the launcher's definition scan, its favourites file, its list form and the fallbacks of a
 * definition without localizations. Each test works in a fresh folder under the temp path and
 * deletes it at its end. Two tests point the process-wide XDG_CONFIG_HOME variable at that folder,
 * so the favourites file the program writes lands there. The scan helper repeats the program's
 * three checks in order (load, validate, program exists), so a file that fails an earlier check is
 * never tested by a later one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using FenveZa.Launchpad;
using FenveZa.Launchpad.Common;
using FenveZa.Launchpad.Controls;
using Xunit;

public class LauncherTests
{
    /// <summary>
    /// Every definition gets a fresh PackageId, description "d" and category "Tools"; its command
    /// names Tool.exe in the given folder, so whether it exists depends on that folder.
    /// </summary>
    static RegisteredApplication Def(Guid id, string name, string version, string location) =>
        new RegisteredApplication { Id = id, PackageId = Guid.NewGuid(), Name = name, Description = "d", Category = "Tools",
            Version = new SerializableVersion(version), Command = new Command("Tool.exe", location), Localizations = new List<Localization>() };

    // The scan keeps a definition only if it loads, validates and its program exists (Program.ScanForApplications).
    static List<RegisteredApplication> Scan(string folder) =>
        Directory.GetFiles(folder, "*.appdef").Select(f => RegisteredApplication.TryLoad(f, out var a) && a.Validate() && a.Exists() ? a : null).Where(a => a != null).ToList();

    [Fact]
    public void ScanKeepsRunnableDefinitionsAndFavouritesRoundTrip()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        // An empty file is enough for the program to exist, so the definitions pointing at dir
        // pass the scan's last check.
        File.WriteAllText(Path.Combine(dir, "Tool.exe"), "");
        Guid id = Guid.NewGuid();
        Def(id, "Scope", "1.9", dir).Save(Path.Combine(dir, "a.appdef"));
        // The same id in two versions: compared as versions, 1.10 is newer than 1.9 (10 > 9),
        // while string order would put "1.9" last.
        Def(id, "Scope", "1.10", dir).Save(Path.Combine(dir, "b.appdef"));
        // Of the five files only a.appdef and b.appdef should survive: the empty name, the folder
        // without Tool.exe and the text that is not XML each fail a check.
        Def(Guid.NewGuid(), "", "1.0", dir).Save(Path.Combine(dir, "noname.appdef"));
        Def(Guid.NewGuid(), "Gone", "1.0", Path.Combine(dir, "missing")).Save(Path.Combine(dir, "gone.appdef"));
        File.WriteAllText(Path.Combine(dir, "broken.appdef"), "not xml");

        List<RegisteredApplication> apps = Scan(dir);
        // The lambda's parameters are swapped, (b, a), so the list sorts newest version first.
        apps.Sort((b, a) => a.Version.CompareTo(b.Version));
        Assert.Equal(new[] { "1.10", "1.9" }, apps.Select(a => a.Version.ToString()));
        Assert.All(apps, a => Assert.Equal(id, a.Id));

        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        // Proves the variable redirected the favourites file into the test folder before anything
        // is written there.
        Assert.StartsWith(dir, EnvironmentHelper.FavouritesFile);
        Program.SaveFavourites(new List<Guid> { id });
        using (var reader = new StreamReader(EnvironmentHelper.FavouritesFile))
        {
            // The favourites are stored as an XmlSerializer list of Guids, so they round-trip
            // through the same serializer.
            Assert.Equal(new[] { id }, (List<Guid>)new XmlSerializer(typeof(List<Guid>)).Deserialize(reader));
        }
        Directory.Delete(dir, true);
    }

    // The main form's list of 40 px rows: a click on a row's favourite star (drawn at (28, 8), 24 px) makes the application
    // a favourite and the list is built again.
    [Fact]
    public void FavouriteStarClick_MakesTheRowAFavourite_AndDisposesTheRowsItReplaces()
    {
        Comms.Tests.XDisplay.Ensure();
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        Guid id = Guid.NewGuid();
        var items = new SortedDictionary<string, Dictionary<Guid, List<RegisteredApplication>>>
        {
            { "Tools", new Dictionary<Guid, List<RegisteredApplication>> { { id, new List<RegisteredApplication> { Def(id, "Scope", "1.0", dir) } } } }
        };
        var favourites = new List<Guid>();
        using (var form = new LaunchpadForm())
        {
            form.AddItems(items, favourites);
            // The rows are captured before the click, because the click rebuilds the list and
            // replaces them.
            List<Control> rows = form.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().ToList();
            ListItem row = rows.OfType<ListItem>().Single(r => r.ItemMode == ListItemMode.Item);
            // OnClick is protected, so it is invoked by reflection; the click at x 30, y 28 lies
            // inside the star's box from (28, 8) to (52, 32).
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(row, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 30, 28, 0) });

            // The form adds the id to the very list passed to AddItems.
            Assert.Equal(new[] { id }, favourites);
            // Every old row, the category header as well as the item, must be disposed after the
            // rebuild.
            Assert.All(rows, r => Assert.True(r.IsDisposed));
        }
        Directory.Delete(dir, true);
    }

    // A definition without localizations (one made in code, or read by a serializer that leaves the list unset) names,
    // describes and groups itself by its own Name, Description and Category, as the scan and the list ask it to.
    [Fact]
    public void DefinitionWithoutLocalizations_FallsBackToNameAndCategory()
    {
        RegisteredApplication app = Def(Guid.NewGuid(), "Scope", "1.0", Path.GetTempPath());
        app.Localizations = null;

        Assert.Equal("Tools", app.GetLocaleCategory());
        Assert.Equal("Scope", app.ToString());
        Assert.Equal("d", app.GetLocaleDescription());
    }
}
