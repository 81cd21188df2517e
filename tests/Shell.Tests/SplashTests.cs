using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using FenveZa.Core.Splash;
using FenveZa.Core.UI;
using Xunit;

namespace Shell.Tests
{
    public class SplashTests
    {
        // The host's splash (124, exported as ISplashScreen) shows the running program's version: its informational
        // version without build metadata, and major.minor.patch after the "Version " label.
        [Fact]
        public void Splash_ShowsTheProgramsVersion_WithoutBuildMetadata()
        {
            var splash = (SplashViewModel)new CompositionContainer(new TypeCatalog(typeof(SplashViewModel))).GetExportedValue<ISplashScreen>();
            var version = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";

            Assert.StartsWith(splash.VersionFull, version);
            Assert.DoesNotContain("+", splash.VersionFull);
            Assert.Matches(@"^Version \d+\.\d+\.\d+$", splash.Version);
        }
    }
}
