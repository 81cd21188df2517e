using System;
using System.IO;
using FenveZa.Virgo.HelpService;
using Xunit;

namespace ShellApplication.Tests
{
    public class ContextHelpTests
    {
        [Fact]
        public void ContextHelpComesFromMarkdownSectionsNamedInYaml()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Help-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "help.yaml"), "provider: markdig\nharvestRefs:\n  - drive.md\n");
            File.WriteAllText(Path.Combine(dir, "drive.md"),
                "---\nid: drive\ncontextualiseIds: true\naliases:\n  spd: speed\n---\n" +
                "# Drive {#overview}\n\nAbout drives.\n\n## Speed {#speed}\n\nSpeed help.\n\n### Limits {#limits}\n\nLimit help.\n\n## Torque {#torque}\n\nTorque help.\n");

            var service = new HelpService();
            service.RegisterContextHelpSource("missing", Path.Combine(dir, "none.yaml"));
            Assert.Null(service.GetContextHelpProvider("missing"));

            service.RegisterContextHelpSource("drives", Path.Combine(dir, "help.yaml"));
            var help = service.GetContextHelpProvider("drives");

            string speed = help.GetHelp("speed", "drive");
            Assert.Contains("Speed help.", speed);
            Assert.Contains("Limit help.", speed);
            Assert.DoesNotContain("Torque help.", speed);
            Assert.DoesNotContain("About drives.", speed);

            Assert.Contains("Speed help.", help.GetHelp("drive_spd"));
            Assert.Contains("Torque help.", help.GetHelp("#", "drive_torque"));
            Assert.Equal(string.Empty, help.GetHelp("speed"));
            Assert.Same(help, service.GetContextHelpProvider("drives"));
        }
    }
}
