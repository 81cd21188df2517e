using System.Linq;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels;
using Moq;
using Xunit;

public class NavigationTreeTests
{
    static IMenu Menu(int number, int visibleParameters)
    {
        var parameters = Enumerable.Range(0, visibleParameters).Select(_ => Mock.Of<IParameter>(p => p.Visible)).ToList();
        return Mock.Of<IMenu>(m => m.Number == number && m.Parameters == parameters);
    }

    static Mock<IExtendedParameterFile> File(string path, ParameterFileType type)
    {
        var file = new Mock<IExtendedParameterFile>();
        file.SetupGet(f => f.FullPath).Returns(path);
        file.SetupGet(f => f.FileType).Returns(type);
        file.SetupGet(f => f.Menus).Returns(new[] { Menu(1, 2), Menu(2, 1) });
        file.SetupGet(f => f.ParameterManager).Returns(Mock.Of<IParameterManager>(m => m.Slots == Enumerable.Empty<ISlot>()));
        return file;
    }

    [Fact]
    public void ParameterFileTreeListsPropertiesNotesMenusWithTwoVisibleParametersAndOptions()
    {
        var tree = new ParFileNavigationViewModel(null, File("a.parfile", ParameterFileType.Full).Object).TreeItems;

        Assert.Equal(new[] { "ViewDriveProperties", "ViewNotes", "MenusRoot", "OptionsRoot" }, tree.Select(n => n.ID));
        var menu = tree.Single(n => n.ID == "MenusRoot").Single();
        Assert.Equal(("ShowMenu", 1, "Menu 1"), (menu.ID, menu.Index, menu.Text));
    }

    [Fact]
    public void CustomListTreeHasNoDrivePropertiesAndListFileShowsAllParameters()
    {
        var tree = new ParFileNavigationViewModel(null, File("b.CustomList", ParameterFileType.List).Object).TreeItems;

        Assert.Equal(new[] { "ViewNotes", "AllParametersNode", "OptionsRoot" }, tree.Select(n => n.ID));
    }
}
