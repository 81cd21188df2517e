using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Transfer.TransferManager.Models
{
    /// <summary>
    /// A filter for parameters.  This is designed to be serialized so needs to have a parameterless
    /// constructor.
    /// </summary>
    public class DriveParameterFilter
    {
        #region constructor

        public DriveParameterFilter()
        {
            // Both lists are created here, so serializing or resetting a new filter never meets
            // null.
            Slots = new List<SlotFilterItem>();
            Menus = new List<MenuFilterItem>();
        }

        #endregion constructor

        #region properties
        public List<MenuFilterItem> Menus { get; private set; }
        public List<SlotFilterItem> Slots { get; private set; }
        #endregion properties

        #region methods
        /// <summary>
        /// Wipes any user exclusions leaving the automatic transfer modes
        /// </summary>
        public void ResetUserExclusions()
        {
            // Only the user flags are cleared. TransferMode, the automatic result, is left as it
            // is.
            foreach (var menu in Menus)
            {
                menu.UserExcluded = false;
                foreach (var parameter in menu.Parameters)
                    parameter.UserExcluded = false;
            }
            // Each slot's own UserExcluded flag is not cleared here, only those of its menus and
            // parameters.
            foreach (var slot in Slots)
            {
                foreach (var menu in slot.Menus)
                {
                    menu.UserExcluded = false;
                    foreach (var parameter in menu.Parameters)
                        parameter.UserExcluded = false;
                }
            }
        }
        #endregion methods
    }

    /// <summary>
    /// Collection of parameters which are explicitly included or excluded from a parameter transfer operation
    /// </summary>
    public class ParameterFilterList : List<ParameterFilterItem>
    {
        public ParameterFilterList()
        {
        }
    }

    /// <summary>
    /// Defines the transfer mode for the parameter.  This is calculated at run time
    /// and is used to show warnings to the end user.
    /// </summary>
    public abstract class FilterItemBase
    {
        #region properties
        public bool UserExcluded { get; set; }
        public TransferMode TransferMode { get; set; }
        public virtual bool Transferrable //default behaviour - used by Menu and Slot items, can be overridden by ParameterFilterItems
        {
            get
            {
                // An item transfers only when the user has not excluded it and its mode is one of
                // these four. Any other mode blocks the transfer even if the user has not excluded
                // it.
                return (!UserExcluded &&
                        (TransferMode == TransferMode.Transferrable ||
                         TransferMode == TransferMode.TypeDifferentButCompatible ||
                         TransferMode == TransferMode.CoercedForCurrent ||
                         TransferMode == TransferMode.CoercedForVoltage));
            }
        }
        #endregion properties
    }

    /// <summary>
    /// Contains a file decription for a specifc parameter
    /// </summary>
    public class ParameterFilterItem : FilterItemBase
    {
        #region constructor
        /// <summary>
        /// m is the menu number and p the parameter number within that menu.
        /// </summary>
        public ParameterFilterItem(int m, int p, TransferMode mode)
        {
            MenuNumber = m;
            Parameter = p;
            TransferMode = mode;
            UserExcluded = false;
        }

        #endregion constructor

        #region properties
        public int MenuNumber { get; set; }
        public int Parameter { get; set; }
        #endregion properties
    }

    /// <summary>
    /// Contains a filter description for a parameter that is coerced on the drive
    /// </summary>
    public class CoercedParameterFilterItem : ParameterFilterItem
    {
        #region constructor
        public CoercedParameterFilterItem(int m, int p, TransferMode mode) : base(m, p, mode)
        {

        }
        #endregion constructor

        #region properties
        /// <summary>
        /// Gets or sets the new value for this parameter
        /// </summary>
        public PValue NewValue { get; set; }
        #endregion properties
    }

    /// <summary>
    /// Contains a file decription for a specific menu
    /// </summary>
    public class MenuFilterItem : FilterItemBase
    {
        #region constructor

        /// <summary>
        /// Each menu starts with an empty parameter list and no user exclusion.
        /// </summary>
        public MenuFilterItem(int menu, TransferMode mode)
        {
            MenuNumber = menu;
            TransferMode = mode;
            Parameters = new ParameterFilterList();
            UserExcluded = false;
        }

        #endregion constructor

        #region properties
        public int MenuNumber { get; private set; }
        public ParameterFilterList Parameters { get; private set; }
        #endregion properties
    }

    /// <summary>
    /// Provides filter for slot items (including base units)
    /// </summary>
    public class SlotFilterItem : FilterItemBase
    {
        #region constructor
        /// <summary>
        /// SlotId and TargetSlotId are not set here and stay 0 until they are assigned.
        /// </summary>
        public SlotFilterItem(int slotNumber, TransferMode mode)
        {
            SlotNumber = slotNumber;
            TransferMode = mode;
            Menus = new List<MenuFilterItem>();
        }
        #endregion constructor

        #region properties
        public List<MenuFilterItem> Menus { get; private set; }
        public int SlotNumber { get; set; }
        public int SlotId { get; set; }
        public int TargetSlotId { get; set; }
        #endregion properties
    }

    /// <summary>
    /// Handles the format of DriveParameterFilter when saving to XML.
    /// </summary>
    public static class DriveParameterFilterSerializer
    {
        #region methods
        /// <summary>
        /// Creates an xml file from the DriveParameterFilter object.  Any instances of UserExcluded = true
        /// indicates that this menu or parameter is to be excluded from the download.
        /// </summary>
        /// <param name="pf">Drive parameter filter to serialize</param>
        /// <param name="file">location of file to save</param>
        public static void SaveToFile(DriveParameterFilter pf, string file)
        {
            var xdoc = new XDocument();
            var root = new XElement("ParameterFilter");

            var menuRoot = new XElement("Menus");
            root.Add(menuRoot);
            // Only the top-level Menus are written. Slots and their menus are not saved.
            foreach (var m in pf.Menus)
            {
                // bool.ToString writes "True" or "False", which is the exact text LoadFromFile
                // compares against.
                var menu = new XElement("Menu", new XAttribute("Number", m.MenuNumber.ToString()),
                    new XAttribute("UserExcluded", m.UserExcluded.ToString()));

                foreach (var p in m.Parameters)
                {
                    // Only the parameter number is stored. The menu is given by the parent
                    // element.
                    var parameter = new XElement("Parameter", new XAttribute("Number", p.Parameter),
                        new XAttribute("UserExcluded", p.UserExcluded.ToString()));
                    menu.Add(parameter);
                }
                menuRoot.Add(menu);
            }
            xdoc.Add(root);
            // The file is overwritten if it already exists.
            xdoc.Save(file);
        }

        /// <summary>
        /// Loads a DriveParameterFilter from an xml formatted DriveParameterFilter.
        /// </summary>
        /// <param name="pf">DriveParameter filter to populate</param>
        /// <param name="file">location of file to load</param>
        public static void LoadFromFile(DriveParameterFilter pf, string file)
        {
            XDocument xdoc;

            try
            {
                xdoc = XDocument.Load(file);
            }
            catch (Exception e)
            {
                throw (e);
            }

            // Existing exclusions are cleared first, so after loading only the exclusions named in
            // the file are set.
            pf.ResetUserExclusions();

            // A missing ParameterFilter or Menus element makes this throw a
            // NullReferenceException.
            var menus = xdoc.Element("ParameterFilter").Element("Menus").Elements();
            foreach (var m in menus)
            {
                // A missing or non-numeric Number attribute throws. There is no skip for bad
                // entries.
                var menuNumber = int.Parse(m.Attribute("Number").Value);
                var menu = pf.Menus.Where(m1 => m1.MenuNumber == menuNumber).FirstOrDefault();
                // Menus in the file that the current filter does not have are ignored.
                if (menu == null) continue;
                // The comparison is exact and case-sensitive. Any value other than "True" leaves
                // the flag cleared.
                if (m.Attribute("UserExcluded").Value == "True") menu.UserExcluded = true;
                foreach (var p in m.Elements())
                {
                    int parameterNumber = int.Parse(p.Attribute("Number").Value);
                    // Parameters not present in the matched menu are ignored without an error.
                    var parameter = menu.Parameters.Where(p1 => p1.Parameter == parameterNumber).FirstOrDefault();
                    if (parameter != null)
                    {
                        if (p.Attribute("UserExcluded").Value == "True") parameter.UserExcluded = true;
                    }
                }
            }
        }
        #endregion
    }
}
