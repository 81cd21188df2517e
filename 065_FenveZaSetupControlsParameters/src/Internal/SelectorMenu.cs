/*
 * Wraps one IMenu for selection lists, reading its number, caption, slot and device name through
 * the menu on each access. Parameters() turns the menu's visible parameters into SelectorParameter
 * entries that point back to this menu. Any parameter the optional filter matches is excluded.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using FenveZa.Setup.ViewModels;
using FenveZa.Common.Devices;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Menus;
using FenveZa.Parameters;

namespace FenveZa.Setup.Controls.Parameters.Internal
{
  public class SelectorMenu : PropertyChangedBase
  {
    public int Number => ConnectMenu.Number;

    public string Name => ConnectMenu.Caption;

    public int Slot => ConnectMenu.ParentDevice.SlotNumber;

    public IMenu ConnectMenu { get; set; }

    public string ListDisplayName => ConnectMenu.Identifier + " - " + Name;

    public string DeviceName => ConnectMenu.ParentDevice.Classifier.DeviceName;

    public ParameterFilter Filter { get; }

    /// <summary>
    /// Returns a new list of new wrappers on every call, so entries are not the same objects across
    /// calls.
    /// </summary>
    public List<SelectorParameter> Parameters()
    {
      var ret = new List<SelectorParameter>();

      foreach (var param in ConnectMenu.Parameters)
      {
        if (param.Visible)
        {
          // A filter returning true excludes the parameter. With a null filter, every visible
          // parameter is kept.
          if (!(Filter?.Invoke(param) ?? false))
            ret.Add(new SelectorParameter(this, param));
        }
      }

      return ret;

    }


    public SelectorMenu(IMenu menu, ParameterFilter filter)
    {
      ConnectMenu = menu;
      Filter = filter;
    }

  }


}
