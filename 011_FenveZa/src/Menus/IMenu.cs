using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.Menus
{
    /// <summary>
    /// Represents a menu (group of parameters).
    /// </summary>
    public interface IMenu : IMenuParameterAccessor, IParameterBlockValues, IPropertyAccessor, INotifyPropertyChanged
    {
        /// <summary>
        /// Name of the menu.
        /// </summary>
        /// <example>
        /// Parameter "Motor rated voltage" has a Name of "voltage" in
        /// Menu 21: Motor Control.
        /// </example>
        string Name { get; }

        /// <summary>
        /// Generic identifier string.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Number of the menu.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Type of this menu.
        /// </summary>
        MenuSubType Type { get; }

        /// <summary>
        /// For option modules, the slot number in which the module must reside.
        /// </summary>
        int SlotNumber { get; }

        /// <summary>
        /// Where the menu should be displayed in the keypad, if the keypad supports
        /// it.
        /// </summary>
        /// <example>
        /// "0" for root menu, "1" for child of root etc
        /// </example>
        string Keypad { get; set; }

        /// <summary>
        /// Display text for the menu.
        /// </summary>
        /// <example>
        /// Menu 21's caption is "Motor Control".
        /// </example>
        string Caption { get; set; }

        /// <summary>
        /// Tooltip text for the menu.
        /// </summary>
        /// <remarks>
        /// Defined in the optimization driver descriptor (.OD) file.
        /// </remarks>
        string ToolTip { get; }

        /// <summary>
        /// Help text for the menu.
        /// </summary>
        /// <remarks>
        /// Defined in the optimization driver descriptor (.OD) file.
        /// </remarks>
        string Help { get; }

        /// <summary>
        /// Groups that this menu belongs to.
        /// </summary>
        IEnumerable<IGroup> Groups { get; }

        /// <summary>
        /// Name of the image file for use in keypad summary lists.
        /// Can be set in Machine Control Studio to set the image to be used.
        /// </summary>
        string Image { get; }

        /// <summary>
        /// If the menu contains User Program meta-data, this presents that data
        /// in a structured way. All menus, even those that don't contain User
        /// Program metadata, will return some XML.
        /// </summary>
        string MetaData { get; }

        /// <summary>
        /// Resets all the IsModifiedByUser properties for all parameters in this
        /// menu.
        /// </summary>
        void ResetModifiedByUser();

        /// <summary>
        /// Set if the value loaded into the parameter is different from the
        /// default value in the drive. This may be because the value in the
        /// drive has been changed, or because a parameter file from a different
        /// drive has been loaded in. This may be useful if trying to filter
        /// only the custom modifications in an application. Note that this value
        /// does not get persisted into a Parameter File.
        /// </summary>
        bool IsModifiedByUser { get; }

        /// <summary>
        /// Device that own this menu.
        /// </summary>
        IDevice ParentDevice { get; }

        /// <summary>
        /// Object which owns this menu.
        /// </summary>
        object Owner { get; }

        /// <summary>
        /// CRC value of the menu.
        /// </summary>
        uint CRC { get; }

        /// <summary>
        /// Version number of this menu.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// When checked this indicates that the menu can contain user modified parameters.
        /// </summary>
        /// <remarks>
        /// This feature applies to drives that have an option slot which supports keypad
        /// but no such option is installed such as the remote keypad.
        /// When the parameters are in a slot with no option its necessary to customise those parameters
        /// to copy parameter attributes from the drive so they can be displayed by the keypad.
        /// </remarks>
        bool IsCustomisable { get; }

        /// <summary>
        /// When checked this indicates that the menu or parameters in this menu are user modified.
        /// A customised menu is one that has been copied from a device and has a parameter whose IsCustomisable has been checked.
        /// </summary>
        /// <remarks>
        /// Only applicable to some drives.
        /// </remarks>
        bool IsUserCustomised { get; }
    }
}
