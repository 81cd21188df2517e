/*
 * Display wrapper for one parameter chosen within a SelectorMenu. It builds labels from the
 * parameter's keypad name and number and from the menu's name, number and slot. Slot 0 is treated
 * as having no slot, so it is left out of the labels.
 */
using System.Runtime.CompilerServices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Properties;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.Parameters.Internal
{
  public class SelectorParameter : PropertyChangedBase
  {
    public SelectorMenu Menu { get; set; }
    public IParameter Param { get; set; }

    public string DeviceName => Menu.DeviceName;

    /// <summary>
    /// For example, Name "Speed", MenuName "Setup", slot 0 gives "Speed.Setup". Slot 3 gives "Speed
    /// (" + SR.Slot + " 3).Setup".
    /// </summary>
    public string SelectedLine1 => Name + (Slot == 0 ? "." : " (" + SR.Slot + " " + Slot.ToString() + ").") + MenuName;
    /// <summary>
    /// The menu number is padded to two digits and the parameter number to three. For example, menu
    /// 1, number 5, slot 0 gives "M01.005 Speed". Slot 3 adds SR.Slot + " 3." in front.
    /// </summary>
    public string SelectedLine2 => (Slot == 0 ? "" : SR.Slot +" " + Slot.ToString() + ".") +"M" + string.Format("{0:00}", this.MenuNumber) + "." + string.Format("{0:000}", this.Number)  + " " + Name;

    public string DeviceNameWithSlot => Slot == 0 ? DeviceName : (DeviceName + " (" + SR.Slot +" " + Slot.ToString() + ")");


    /// <summary>
    /// For example, menu 1, number 5 gives "(M01.005 ) Setup.Speed".
    /// </summary>
    public string ParameterNameAndNumber => $"(M{MenuNumber:00}.{Number:000} ) {MenuName}.{Name}";

    public int Slot => Menu.Slot;

    public int MenuNumber => Menu.Number;

    public string MenuName => Menu.Name;

    public int Number => Param.Number;

    public string Name => Param.Keypad;

    public string ListDisplayName => Param.Identifier + " - " + Name;

    public SelectorParameter(SelectorMenu menu, IParameter parameter)
    {
      Menu = menu;
      Param = parameter;
    }

    /// <summary>
    /// Controls that have no item template show the identifier-and-name text.
    /// </summary>
    public override string ToString() => this.ListDisplayName;
  }
}
