/*
 * Checks the navigation tree the parameter file editor builds for a mocked parameter file. The
 * root nodes depend on the file type, the menu nodes depend on how many parameters each menu
 * shows, and option nodes come from the file's own slots when it has no parameter manager.
 */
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
    /// <summary>
    /// Every parameter of the menu is visible. The count sets how many there are.
    /// </summary>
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
        // Every file has menu 1 with two visible parameters and menu 2 with one, so each tree
        // shows which of them qualifies.
        file.SetupGet(f => f.Menus).Returns(new[] { Menu(1, 2), Menu(2, 1) });
        // The parameter manager reports no slots. The third test replaces it with null.
        file.SetupGet(f => f.ParameterManager).Returns(Mock.Of<IParameterManager>(m => m.Slots == Enumerable.Empty<ISlot>()));
        return file;
    }

    [Fact]
    public void ParameterFileTreeListsPropertiesNotesMenusWithTwoVisibleParametersAndOptions()
    {
        var tree = new ParFileNavigationViewModel(null, File("a.parfile", ParameterFileType.Full).Object).TreeItems;

        Assert.Equal(new[] { "ViewDriveProperties", "ViewNotes", "MenusRoot", "OptionsRoot" }, tree.Select(n => n.ID));
        // Only menu 1 appears: menu 2 has a single visible parameter. The node's index is the menu
        // number.
        var menu = tree.Single(n => n.ID == "MenusRoot").Single();
        Assert.Equal(("ShowMenu", 1, "Menu 1"), (menu.ID, menu.Index, menu.Text));
    }

    [Fact]
    public void CustomListTreeHasNoDrivePropertiesAndListFileShowsAllParameters()
    {
        var tree = new ParFileNavigationViewModel(null, File("b.CustomList", ParameterFileType.List).Object).TreeItems;

        // A List file gets no drive properties node. An all-parameters node takes the place of the
        // menus root.
        Assert.Equal(new[] { "ViewNotes", "AllParametersNode", "OptionsRoot" }, tree.Select(n => n.ID));
    }

    // A parameter file with no parameter manager: menus and options are named from the file alone.
    [Fact]
    public void ParameterFileWithoutParameterManagerNamesMenusAndOptionFromTheFile()
    {
        // Both the display name and the device name are empty, leaving the slot number and the
        // slot's menus to identify the option.
        var option = Mock.Of<IFileSlotData>(s => s.SlotNumber == 2 && s.DisplayName == "" && s.Classifier.DeviceName == ""
                                                 && s.Classifier.Family.Value == 7 && s.Menus == new[] { Menu(15, 1) });
        var file = File("c.parfile", ParameterFileType.Full);
        file.SetupGet(f => f.ParameterManager).Returns((IParameterManager)null);
        file.SetupGet(f => f.Slots).Returns(new[] { option });
        // The option is returned both from the slot list and from the lookup by slot number 2.
        file.Setup(f => f.Slot(2)).Returns(option);

        var tree = new ParFileNavigationViewModel(null, file.Object).TreeItems;

        Assert.Equal(new[] { "Menu 1" }, tree.Single(n => n.ID == "MenusRoot").Select(n => n.Text));
        var slot = tree.Single(n => n.ID == "OptionsRoot").Single();
        // The slot node's index is the slot number, 2.
        Assert.Equal(("SlotNode", 2), (slot.ID, slot.Index));
        Assert.Equal(new[] { "Menu 15" }, slot.Select(n => n.Text));
    }
}
