/*
 * View-model for one device in a device/parameter picker. It holds the device, its menus, and the
 * currently selected menu and parameter. Selecting a menu announces both SelectedMenu and
 * Parameters. Bound lists then re-read Parameters, which is rebuilt from the selected menu on
 * every read. TriggerParametersChanged forces that re-read without changing the menu.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using System.Windows.Controls.Primitives;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System;
using FenveZa.Setup.ViewModels;
using QuaneniaSoftware.Windows.Controls.DataGrid;
using FenveZa.Common;
using FenveZa.Setup.Controls.Parameters.Properties;

namespace FenveZa.Setup.Controls.Parameters.Internal
{
  public class DeviceOnDrive : PropertyChangedBase
  {
    private SelectorParameter _selectedParameter;

    public SelectorParameter SelectedParameter
    {
      get => this._selectedParameter;
      set
      {
        // Reassigning an equal value returns early, so no change notification is raised.
        if (object.Equals(value, _selectedParameter))
          return;
        this._selectedParameter = value;
        this.OnPropertyChanged("SelectedParameter");
      }
    }

    private SelectorMenu _selectedMenu;

    public SelectorMenu SelectedMenu
    {
      get => this._selectedMenu;
      set
      {
        if (object.Equals(value, _selectedMenu))
          return;
        this._selectedMenu = value;
        this.OnPropertyChanged("SelectedMenu");
        // Parameters is derived from SelectedMenu, so it must be announced here too or bound lists
        // keep the old menu's parameters.
        this.OnPropertyChanged("Parameters");
      }
    }

    public string Name { get; set; }

    /// <summary>
    /// For example, Name "Drive" and Slot 2 give "Drive (" + SR.Slot + " 2)".
    /// </summary>
    public string NameWithSlot => this.Name + " (" + SR.Slot + " " + this.Slot.ToString() + ")";

    public int Slot { get; set; }

    public bool ShowSlot { get; set; }

    public IDevice ConnectDevice { get; set; }

    public bool NotShowSlot => !this.ShowSlot;

    public List<SelectorMenu> Menus { get; set; }

    /// <summary>
    /// Builds a new list on each read, so it needs SelectedMenu to be set first.
    /// </summary>
    public List<SelectorParameter> Parameters => this.SelectedMenu.Parameters();

    public DeviceOnDrive(IDevice device)
    {
      this.ConnectDevice = device;
      this.ShowSlot = false;
      this.Slot = 0;
    }

    /// <summary>
    /// Lets callers refresh bound parameter lists, for example after the filter's outcome changes,
    /// while the menu stays the same.
    /// </summary>
    public void TriggerParametersChanged() => this.OnPropertyChanged("Parameters");
  }
}
