/*
 * Adds one record object and one matching data type per drive menu of a device to an
 * EtherCAT-style object dictionary. MergeDriveMenuObjectsAndTypes builds both merged arrays before
 * writing either back through ref, so if an exception is thrown the caller's arrays stay unchanged
 * and false is returned. A menu takes part only if it has more than one visible, nonzero-numbered
 * parameter. Its object gets index 0x2000 plus the menu number and a data type named from that
 * number. Existing entries with the same name are replaced and all others are kept.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    public static class DriveMenuObjectDictionaryHelper
    {
        public static bool MergeDriveMenuObjectsAndTypes(this IDevice device, ref ObjectType[] dictionaryObjects, ref DataTypeType[] dictionaryDataTypes)
        {
            try
            {
                var mergedObjects = MergeDriveMenuObjects(dictionaryObjects, device);
                var mergedDataTypes = MergeDriveMenuTypes(dictionaryDataTypes, device);

                dictionaryObjects = mergedObjects;
                dictionaryDataTypes = mergedDataTypes;

                return true;
            }
            catch (Exception ex)
            {
                // The exception is only written to the console and swallowed, so callers must
                // check the return value.
                Console.WriteLine(ex);
                return false;
            }
        }

        private static ObjectType[] MergeDriveMenuObjects(ObjectType[] dictionaryObjects, IDevice device)
        {
            var mergedObjectList = new List<ObjectType>(dictionaryObjects);

            foreach(var menu in device.Menus)
            {
                var parameters = GetMenuParameters(menu);
                // Menus with zero or one qualifying parameter get no object, and
                // MergeDriveMenuTypes applies the same test, so every object added here has a data
                // type of the same name.
                if(parameters.Count > 1)
                {
                    // BitSize adds 16 bits for the subindex 0 slot to the parameter sizes,
                    // matching the final offset of the data type. For example, parameters of 1, 16
                    // and 32 bits give 8 + 16 + 32 + 16 = 72.
                    var menuObject = new ObjectType
                    {
                        Index = new ObjectTypeIndex { Value = GetMenuIndex(menu) },
                        Name = new NameType[] { new NameType { Value = GetDriveMenuName(menu) } },
                        Type = GetDriveMenuType(menu),
                        BitSize = parameters.Sum(GetParameterSize) + 16,
                        Comment = new NameType[] { new NameType { Value = menu.Caption } },
                        Flags = new ObjectTypeFlags() { PdoMapping = ObjectTypeFlagsPdoMapping.T3, PdoMappingSpecified = true }
                    };

                    // Matching uses only the first name entry, such as "Slot 0. Menu 05", so an
                    // existing object with the same index but another name is kept alongside the
                    // new one.
                    var oldObject = mergedObjectList.FirstOrDefault(o => o.Name != null && o.Name.Length > 0 && o.Name[0].Value == menuObject.Name[0].Value);
                    if(oldObject != null)
                    {
                        mergedObjectList.Remove(oldObject);
                    }
                    // A replacement is appended at the end rather than put in the old entry's
                    // position, so the array order can change.
                    mergedObjectList.Add(menuObject);
                }
            }
            return mergedObjectList.ToArray();
        }

        private static DataTypeType[] MergeDriveMenuTypes(DataTypeType[] dictionaryDataTypes, IDevice device)
        {
            var mergedDataTypeList = new List<DataTypeType>(dictionaryDataTypes);

            foreach(var menu in device.Menus)
            {
                var offset = 0;
                var parameters = GetMenuParameters(menu);

                if(parameters.Count > 1)
                {
                    var menuType = new DataTypeType
                    {
                        Index = GetMenuIndex(menu),
                        Name = GetDriveMenuType(menu)
                    };

                    var childTypes = new List<object>();
                    childTypes.Add(new SubItemType 
                    { 
                        SubIdx = "0", 
                        Name = "Number of entries", 
                        Type = "USINT", 
                        BitSize = 8, BitOffs = offset, 
                        Flags = new SubItemTypeFlags { PdoMapping = SubItemTypeFlagsPdoMapping.T0, Access = new SubItemTypeFlagsAccess { Value = "ro" } } 
                    });
                    // Subindex 0 is declared as 8 bits but the offset moves by 16, so the first
                    // parameter always starts at BitOffs 16.
                    offset += 16;

                    foreach(var parameter in parameters)
                    {
                        // SubIdx is the parameter number itself, so subindices can have gaps where
                        // parameters were filtered out.
                        childTypes.Add(new SubItemType 
                        { 
                            SubIdx = $"{parameter.Number}", 
                            Name = $"Parameter {parameter.Number:D3}", 
                            DisplayName = new NameType[] { new NameType { Value = parameter.Caption } }, 
                            Comment = new NameType[] { new NameType { Value = parameter.Caption } }, 
                            Type = SizeToDataType(parameter.Size, parameter.Signed), 
                            BitSize = GetParameterSize(parameter), 
                            BitOffs = offset,  
                            Flags = new SubItemTypeFlags 
                            { 
                                PdoMapping = parameter.Writeable ? SubItemTypeFlagsPdoMapping.T1 : SubItemTypeFlagsPdoMapping.T0,
                                Access = new SubItemTypeFlagsAccess { Value = parameter.Writeable ? "rw" : "ro" }
                            } 
                        });
                        // Offsets follow parameter order. For parameters of 16 and 32 bits they
                        // land at 16 and 32, and the type's BitSize becomes 64.
                        offset += GetParameterSize(parameter);
                    }

                    menuType.BitSize = offset;
                    menuType.Items = childTypes.ToArray();

                    // Existing types are matched by name, for example "DT200A" for menu 10.
                    var oldDataType = mergedDataTypeList.FirstOrDefault(e => e.Name == menuType.Name);
                    if(oldDataType != null)
                    {
                        mergedDataTypeList.Remove(oldDataType);
                    }
                    mergedDataTypeList.Add(menuType);
                }
            }
            return mergedDataTypeList.ToArray();
        }

        private static int GetParameterSize(IParameter parameter)
        {
            // A one-bit parameter takes a whole byte, and every other size is used as it stands.
            return parameter.Size == 1 ? 8 : parameter.Size;
        }

        #region GetValues
        private static string GetDriveMenuType(IMenu menu)
        {
            // The menu number is written as two hex digits, so menu 10 gives "DT200A".
            return $"DT20{menu.Number:X2}";
        }

        private static string GetDriveMenuName(IMenu menu)
        {
            return $"Slot 0. Menu {menu.Number:D2}";
        }

        private static string GetMenuIndex(IMenu menu)
        {
            // Menu 10 gives "#x200A". The object uses this value as its index and the data type
            // uses it as well.
            return $"#x{0x2000 + menu.Number:X4}";
        }

        private static string SizeToDataType(int size, bool signed)
        {
            switch (size)
            {
                // Size 1 maps to USINT to match the 8 bits that GetParameterSize reserves for it.
                // Any size other than 1, 8, 16 or 32 yields "UNKNOWN".
                case 1: return "USINT";
                case 8: return signed ? "SINT" : "USINT";
                case 16: return signed ? "INT" : "UINT";
                case 32: return signed ? "DINT" : "UDINT";
                default: return "UNKNOWN";
            }
        }
        #endregion

        private static List<IParameter> GetMenuParameters(IMenu menu)
        {
            var parameterList = new List<IParameter>();

            // Null menus, menu number 0 and names containing "EmptyMenu" yield an empty list,
            // which the merge methods skip.
            if(menu != null && menu.Number != 0 && !menu.Name.Contains("EmptyMenu"))
            {
                foreach(var parameter in menu.Parameters)
                {
                    if(parameter.Number != 0 && parameter.Visible)
                    {
                        parameterList.Add(parameter);
                    }
                }
            }

            return parameterList;
        }
    }
}
