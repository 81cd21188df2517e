/*
 * Checks which menus the macro navigation panel of the parameter file editor offers for a mocked
 * drive with two option slots. Drive menus are kept only if a parameter is visible, and menu 0
 * never appears. Of the slot menus, the family 7 one is kept and the family 500 one left out. The
 * first menu offered is selected, and its visible parameters are listed.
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

public class MacroNavigationTests
{
    /// <summary>
    /// One parameter is made per flag, each with that visibility. The identifier is "M" plus the
    /// number and the caption is "C", giving display text such as "M1 - C".
    /// </summary>
    static IMenu Menu(int number, params bool[] visible) =>
        Mock.Of<IMenu>(m => m.Number == number && m.Identifier == "M" + number && m.Caption == "C" &&
                            m.Parameters == visible.Select(v => Mock.Of<IParameter>(p => p.Visible == v)).ToList());

    static ISlot Slot(int family, IMenu menu) =>
        Mock.Of<ISlot>(s => s.Device == Mock.Of<IDevice>(d => d.Classifier.Family.Value == family && d.Menus == new[] { menu }));

    [Fact]
    public void MacroPanelOffersVisibleMenusOfDriveAndNonPrimaryOptionsWithoutMenuZero()
    {
        // Trace: menu 0 is visible but excluded, and menu 1 is kept for its one visible parameter
        // of two. Menu 2 has no parameters and menu 3 only a hidden one, so both drop. Of the
        // slots, only family 7's menu 16 remains.
        var drive = Mock.Of<IDevice>(d => d.Menus == new[] { Menu(0, true), Menu(1, false, true), Menu(2), Menu(3, false) }
                                          && d.Slots == new[] { Slot(500, Menu(15, true)), Slot(7, Menu(16, true)) });
        var editor = new ParFileEditorViewModel { ViewDevice = drive };

        var panel = new MacroNavigationViewModel(editor, Mock.Of<IExtendedParameterFile>());

        Assert.Equal(new[] { "M1 - C", "M16 - C" }, panel.MenuSelector.Select(i => i.DisplayText));
        Assert.Equal("M1", panel.SelectedMenu.Menu.Identifier);
        // Only the visible one of menu 1's two parameters is listed.
        Assert.Single(panel.Parameters);
    }
}
