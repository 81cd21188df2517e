using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FenveZa.Launchpad;
using FenveZa.Launchpad.Common;
using Xunit;

public class LauncherTests
{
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
        File.WriteAllText(Path.Combine(dir, "Tool.exe"), "");
        Guid id = Guid.NewGuid();
        Def(id, "Scope", "1.9", dir).Save(Path.Combine(dir, "a.appdef"));
        Def(id, "Scope", "1.10", dir).Save(Path.Combine(dir, "b.appdef"));
        Def(Guid.NewGuid(), "", "1.0", dir).Save(Path.Combine(dir, "noname.appdef"));
        Def(Guid.NewGuid(), "Gone", "1.0", Path.Combine(dir, "missing")).Save(Path.Combine(dir, "gone.appdef"));
        File.WriteAllText(Path.Combine(dir, "broken.appdef"), "not xml");

        List<RegisteredApplication> apps = Scan(dir);
        apps.Sort((b, a) => a.Version.CompareTo(b.Version));
        Assert.Equal(new[] { "1.10", "1.9" }, apps.Select(a => a.Version.ToString()));
        Assert.All(apps, a => Assert.Equal(id, a.Id));

        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        Assert.StartsWith(dir, EnvironmentHelper.FavouritesFile);
        Program.SaveFavourites(new List<Guid> { id });
        using (var reader = new StreamReader(EnvironmentHelper.FavouritesFile))
        {
            Assert.Equal(new[] { id }, (List<Guid>)new XmlSerializer(typeof(List<Guid>)).Deserialize(reader));
        }
        Directory.Delete(dir, true);
    }
}
