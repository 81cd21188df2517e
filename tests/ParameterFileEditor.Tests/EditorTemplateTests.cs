using System.Resources;
using System.Text;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels;
using Xunit;

public class EditorTemplateTests
{
    // The drive view host shows the editor, and the editor its panels and pages, through the data templates of
    // 092's exported dictionary; the compiled dictionary must name each of those view models.
    [Fact]
    public void ExportedDictionaryHasATemplateForTheEditorAndEachPanelItShows()
    {
        var assembly = typeof(ParFileEditorViewModel).Assembly;
        byte[] baml;
        using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
        {
            reader.GetResourceData("src/resources/exportedresources.baml", out _, out baml);
        }

        var types = new[] { typeof(ParFileEditorViewModel), typeof(ParFileNavigationViewModel), typeof(MacroNavigationViewModel), typeof(NotesEditorViewModel), typeof(DrivePropertyViewModel) };
        Assert.All(types, t => Assert.Contains(t.FullName, Encoding.UTF8.GetString(baml)));
    }
}
