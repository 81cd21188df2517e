/*
 * Builds a help folder on disk with a YAML index and a Markdown file, then asks the help service
 * for sections by id, alias and context, either bare or wrapped in an HTML template.
 */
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
            // The YAML chooses the markdig provider and lists the Markdown files to harvest; the
            // front matter gives the file the id drive and makes spd an alias for speed.
            File.WriteAllText(Path.Combine(dir, "help.yaml"), "provider: markdig\nharvestRefs:\n  - drive.md\n");
            File.WriteAllText(Path.Combine(dir, "drive.md"),
                "---\nid: drive\ncontextualiseIds: true\naliases:\n  spd: speed\n---\n" +
                "# Drive {#overview}\n\nAbout drives.\n\n## Speed {#speed}\n\nSpeed help.\n\n### Limits {#limits}\n\nLimit help.\n\n## Torque {#torque}\n\nTorque help.\n");

            var service = new HelpService();
            // A source whose YAML file does not exist yields no provider.
            service.RegisterContextHelpSource("missing", Path.Combine(dir, "none.yaml"));
            Assert.Null(service.GetContextHelpProvider("missing"));

            service.RegisterContextHelpSource("drives", Path.Combine(dir, "help.yaml"));
            var help = service.GetContextHelpProvider("drives");

            // A section includes its nested Limits subsection but not its sibling Torque or the
            // parent's own text.
            string speed = help.GetHelp("speed", "drive");
            Assert.Contains("Speed help.", speed);
            Assert.Contains("Limit help.", speed);
            Assert.DoesNotContain("Torque help.", speed);
            Assert.DoesNotContain("About drives.", speed);

            // A single argument that joins the file id and a section id or alias with an
            // underscore finds the section, and so does such a joined second argument after "#";
            // speed with no file id gives an empty string.
            Assert.Contains("Speed help.", help.GetHelp("drive_spd"));
            Assert.Contains("Torque help.", help.GetHelp("#", "drive_torque"));
            Assert.Equal(string.Empty, help.GetHelp("speed"));
            // The provider is kept per source name, so asking again returns the same object.
            Assert.Same(help, service.GetContextHelpProvider("drives"));
        }

        // Sections after the first of a help file come from the file parsed once and kept: they render with the same
        // extensions (a pipe table becomes a table), and a section first asked for bare can later be asked for as a
        // whole page in the help template, and the other way round.
        [Fact]
        public void LaterSectionsOfAParsedFileRenderTablesAndTakeTheTemplateWhenAsked()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Help-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            // htmlTemplate names a page whose $content$ marker receives the section's HTML when a
            // whole page is requested.
            File.WriteAllText(Path.Combine(dir, "help.yaml"), "provider: markdig\nhtmlTemplate: page.html\nharvestRefs:\n  - drive.md\n");
            File.WriteAllText(Path.Combine(dir, "page.html"), "<html><body>$content$</body></html>");
            File.WriteAllText(Path.Combine(dir, "drive.md"),
                "---\nid: drive\ncontextualiseIds: true\n---\n" +
                "## Speed {#speed}\n\n| Mode | Limit |\n|------|-------|\n| RFC | 1500 |\n\n## Torque {#torque}\n\n| Mode | Limit |\n|------|-------|\n| Open loop | 175 |\n");

            var service = new HelpService();
            service.RegisterContextHelpSource("tables", Path.Combine(dir, "help.yaml"));
            var help = service.GetContextHelpProvider("tables");

            string speed = help.GetHelp("speed", "drive");
            Assert.Contains("<td>1500</td>", speed);
            string torquePage = help.GetHelp("torque", "drive", true);
            Assert.StartsWith("<html><body>", torquePage);
            Assert.Contains("<td>175</td>", torquePage);

            string torque = help.GetHelp("torque", "drive");
            // Torque was first requested as a page and speed bare; each later request in the other
            // form still matches, the page being the bare section set inside the template.
            Assert.Equal("<html><body>" + torque + "</body></html>", torquePage);
            Assert.Equal("<html><body>" + speed + "</body></html>", help.GetHelp("speed", "drive", true));
        }
    }
}
