using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.GT8.ProjectHomepage.Imports;
using Xunit;

namespace Dashboards.Tests
{
    public class HomepageTemplateTests
    {
        // The dashboard shows the homepage view model MEF hands it (094's ViewCreator) through a data template of an
        // exported dictionary; 095's compiled dictionary must name every homepage view model it exports.
        [Fact]
        public void ExportedDictionaryHasATemplateForEachExportedHomepageViewModel()
        {
            var assembly = typeof(ProjectViewInfoFinder).Assembly;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); } // the views need WPF (not on Mono)
            var viewModels = types.Where(t => t.IsDefined(typeof(ExportDashboardDeviceViewAttribute), false)).Select(t => t.FullName).ToList();
            byte[] baml;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
            {
                reader.GetResourceData("src/resources/exportedresources.baml", out _, out baml);
            }

            Assert.Equal(4, viewModels.Count);
            Assert.All(viewModels, vm => Assert.Contains(vm, Encoding.UTF8.GetString(baml)));
        }
    }
}
