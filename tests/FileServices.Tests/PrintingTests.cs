/*
 * Renders the drive summary of a TestDevice to a PDF file. It creates the internal section factory
 * and calls PrintEngine's private PrintToFile by reflection. It then checks that the bytes form a
 * PDF with at least one page.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Print;
using FenveZa.Services.Printing;
using Parameters.Tests;
using Xunit;

namespace FenveZa.Services.Printing.Tests
{
    public class PrintingTests
    {
        // PrintingManager.Print also holds the WPF preview/printer paths, which Mono cannot load, so the
        // drive summary's sections are written to PDF here the way its PrintToFile branch does.
        [Fact]
        public void DriveSummarySavedAsPdfThroughTheStandIn()
        {
            var device = new TestDevice((5, 6, 50m, 50m), (5, 7, 2m, 2m)) { Model = new Model("GT8-0200", 200, 1) };
            var header = new DrivePrintHeaderSettings(device, "127.0.0.1", new Dictionary<string, string> { { "Project", "Test" } });
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            var assembly = typeof(PrintEngine).Assembly;
            // The factory type is internal, so it is created by name with non-public constructors
            // allowed.
            var factory = System.Activator.CreateInstance(assembly.GetType("FenveZa.Services.Printing.PrintSectionFactories.DriveSummarySectionFactory"), true);
            var sections = factory.GetType().GetMethod("CreatePrintSections").Invoke(factory, new object[] { header });
            var printToFile = typeof(PrintEngine).GetMethod("PrintToFile", BindingFlags.NonPublic | BindingFlags.Instance);

            // PrintToFile takes print options, the sections, a document title and the output path,
            // and returns true on success.
            Assert.True((bool)printToFile.Invoke(new PrintEngine(), new[] { new PrintOptions(), sections, "Drive Summary", file }));
            var text = Encoding.ASCII.GetString(File.ReadAllBytes(file));
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("/Type /Page ", text);
            // Only the header, a page object and the trailer are checked, not what the page shows.
            Assert.EndsWith("%%EOF\n", text);
            File.Delete(file);
        }
    }
}
