using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using FenveZa.Services.UI.Views;
using Xunit;

namespace DriveViews.Tests
{
    public class DriveViewTemplateTests
    {
        // The drive view host (125) shows the drive view MEF hands it through a data template of an exported dictionary;
        // each of these parts' compiled dictionaries must name the drive view model the part exports.
        [Theory]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.Feedback")]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ElevatorTuning")]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup")]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.TripLogView")]
        [InlineData("FenveZa.Virgo.UI.Views.Scope")]
        [InlineData("FenveZa.Virgo.UI.Views.Common.ParameterListings")]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ElevatorMachine")]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.SpeedReferences")]
        public void ExportedDictionaryHasATemplateForTheExportedDriveView(string assemblyName)
        {
            var assembly = Assembly.Load(assemblyName);
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); } // the views need WPF (not on Mono)
            var view = types.Single(t => t.IsDefined(typeof(ExportDriveViewAttribute), false));
            byte[] baml;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assemblyName + ".g.resources")))
            {
                reader.GetResourceData("src/resources/exportedresources.baml", out _, out baml);
            }

            Assert.Contains(view.FullName, Encoding.UTF8.GetString(baml));
        }
    }
}
