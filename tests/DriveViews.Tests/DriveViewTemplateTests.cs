using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels;
using Xunit;

namespace DriveViews.Tests
{
    public class DriveViewTemplateTests
    {
        // The drive view host (125) and the dashboard show the view model MEF hands them (a drive view, or a homepage
        // found by 094's ViewCreator) through a data template of an exported dictionary; each of these parts' compiled
        // dictionaries must name every view model the part exports.
        [Theory]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.Feedback", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ElevatorTuning", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.TripLogView", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.Scope", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.Common.ParameterListings", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ElevatorMachine", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.SpeedReferences", 1)]
        [InlineData("FenveZa.Virgo.Views.GT8.ProjectHomepage", 4)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.Ramps", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.LogicFunction", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ThresholdDetector", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.MotorisedPot", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.InputOutput", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.Autotune", 1)]
        [InlineData("FenveZa.Virgo.UI.Views.GT8.ElevatorProfile", 1)]
        public void ExportedDictionaryHasATemplateForEachExportedView(string assemblyName, int exportedViews)
        {
            var assembly = Assembly.Load(assemblyName);
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); } // the views need WPF (not on Mono)
            var views = types.Where(t => t.IsDefined(typeof(ExportDriveViewAttribute), false)
                                         || t.IsDefined(typeof(ExportDashboardDeviceViewAttribute), false)).ToList();

            Assert.Equal(exportedViews, views.Count);
            Assert.All(views, view => Assert.Contains(view.FullName, CompiledDictionary(assembly)));
        }

        // The drive view host shows the editor, and the editor its panels and pages, through the data templates of
        // 092's exported dictionary; the compiled dictionary must name each of those view models.
        [Fact]
        public void EditorDictionaryHasATemplateForTheEditorAndEachPanelItShows()
        {
            var types = new[] { typeof(ParFileEditorViewModel), typeof(ParFileNavigationViewModel), typeof(MacroNavigationViewModel), typeof(NotesEditorViewModel), typeof(DrivePropertyViewModel) };
            Assert.All(types, t => Assert.Contains(t.FullName, CompiledDictionary(t.Assembly)));
        }

        private static string CompiledDictionary(Assembly assembly)
        {
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
            {
                var name = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).Single(k => k.EndsWith("resources/exportedresources.baml"));
                reader.GetResourceData(name, out _, out byte[] baml);
                return Encoding.UTF8.GetString(baml);
            }
        }
    }
}
