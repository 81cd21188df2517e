/*
 * Builds, for a device, maps from absolute non-volatile RAM positions to parameters. It keeps
 * separate maps for user-save and power-down-save memory, and within each, one per parameter width
 * of 1, 8, 16 and 32 bits. Each parameter's Location property is relative to its menu's sub-array.
 * Sub-array sizes are read from device properties, and GetSubArrayOffsets stacks them in a fixed
 * order to turn that relative position into an absolute one. The constructor fills UserSave and
 * PowerDownSave once, and GetParameter looks positions up in them.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Memory;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.NvStorage
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class NvRamLocations
    {
        /// <summary>
        /// Keyed first by width in bits, then by absolute location; the outer dictionary always
        /// holds the four widths.
        /// </summary>
        public Dictionary<int, Dictionary<int, IParameter>> UserSave { get; }

        public Dictionary<int, Dictionary<int, IParameter>> PowerDownSave { get; }

        /// <summary>
        /// The property name is built from the RAM type, the width and, except for Basic, the menu
        /// sub-type, with the slot number added for slot sub-types. A missing property, or one that
        /// is not a constant value, counts as size 0.
        /// </summary>
        private static int GetSubArraySize(IDevice device, RAMType ramType, int parameterSize, MenuSubType menuSubType, int slot = 0)
        {
            string sizePropertyKey;
            if (menuSubType == MenuSubType.Basic)
            {
                sizePropertyKey = $"NVDataSize_{ramType}_{parameterSize}Bit";
            }
            else if (menuSubType == MenuSubType.SlotBasic || menuSubType == MenuSubType.SlotAdvanced)
            {
                sizePropertyKey = $"NVDataSize_{ramType}_{menuSubType}_Slot{slot}_{parameterSize}Bit";
            }
            else
            {
                sizePropertyKey = $"NVDataSize_{ramType}_{menuSubType}_{parameterSize}Bit";
            }

            var sizeProperty = device.Property(sizePropertyKey) as IConstantValueProperty;
            if (sizeProperty is null)
            {
                return 0;
            }

            return sizeProperty.Value.AsInt;
        }

        /// <summary>
        /// Unlike the offsets, this keeps every sub-array, including those of size 0, with slot
        /// entries numbered from 1 to the device's slot count.
        /// </summary>
        private static IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int> GetSubArraySizesForParameterSize(IDevice device, RAMType ramType, int parameterSize)
        {
            var menuSubTypeSizes = new Dictionary<(MenuSubType, int), int>()
            {
                { (MenuSubType.Basic, 0),    GetSubArraySize(device, ramType, parameterSize, MenuSubType.Basic,    0) },
                { (MenuSubType.Advanced, 0), GetSubArraySize(device, ramType, parameterSize, MenuSubType.Advanced, 0) },
                { (MenuSubType.Extended, 0), GetSubArraySize(device, ramType, parameterSize, MenuSubType.Extended, 0) },
                { (MenuSubType.Master, 0),   GetSubArraySize(device, ramType, parameterSize, MenuSubType.Master,   0) },
            };

            for (int i = 1; i <= device.Slots.Count(); i++)
            {
                menuSubTypeSizes.Add((MenuSubType.SlotBasic, i),    GetSubArraySize(device, ramType, parameterSize, MenuSubType.SlotBasic,    i));
                menuSubTypeSizes.Add((MenuSubType.SlotAdvanced, i), GetSubArraySize(device, ramType, parameterSize, MenuSubType.SlotAdvanced, i));
            }
            return menuSubTypeSizes;
        }

        private static IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int> GetSubArrayOffsetsForParameterSize(IDevice device, RAMType ramType, int parameterSize)
        {
            // This order fixes the layout: Basic, Advanced, Extended and Master, then every slot's
            // basic sub-array, then every slot's advanced sub-array.
            var keySequence = new List<(MenuSubType menuSubType, int slot)>()
            {
                (MenuSubType.Basic,    0),
                (MenuSubType.Advanced, 0),
                (MenuSubType.Extended, 0),
                (MenuSubType.Master,   0)
            };
            for (int i = 1; i <= device.Slots.Count(); i++)
            {
                keySequence.Add((MenuSubType.SlotBasic, i));
            }
            for (int i = 1; i <= device.Slots.Count(); i++)
            {
                keySequence.Add((MenuSubType.SlotAdvanced, i));
            }

            var menuSubTypeOffsets = new Dictionary<(MenuSubType menuSubType, int slot), int>();
            var baseOffset = 0;
            foreach (var key in keySequence)
            {
                var subArraySize = GetSubArraySize(device, ramType, parameterSize, key.menuSubType, key.slot);
                // Empty sub-arrays take no space and get no entry. For sizes Basic 10, Advanced 0
                // and Extended 5, the offsets are Basic 0 and Extended 10, with no Advanced key.
                if (subArraySize > 0)
                {
                    menuSubTypeOffsets[key] = baseOffset;
                    baseOffset += subArraySize;
                }
            }

            return menuSubTypeOffsets;
        }

        /// <summary>
        /// Returns the size tables for one RAM type, keyed by width 1, 8, 16 and 32.
        /// </summary>
        public static IReadOnlyDictionary<int, IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int>> GetSubArraySizes(IDevice device, RAMType ramType)
        {
            return new Dictionary<int, IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int>>(4)
            {
                { 1,  GetSubArraySizesForParameterSize(device, ramType, 1)  },
                { 8,  GetSubArraySizesForParameterSize(device, ramType, 8)  },
                { 16, GetSubArraySizesForParameterSize(device, ramType, 16) },
                { 32, GetSubArraySizesForParameterSize(device, ramType, 32) },
            };
        }

        /// <summary>
        /// Returns the offset tables for one RAM type, keyed by width; the constructor uses them to
        /// place each parameter.
        /// </summary>
        public static IReadOnlyDictionary<int, IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int>> GetSubArrayOffsets(IDevice device, RAMType ramType)
        {
            return new Dictionary<int, IReadOnlyDictionary<(MenuSubType menuSubType, int slot), int>>(4)
            {
                { 1,  GetSubArrayOffsetsForParameterSize(device, ramType, 1)  },
                { 8,  GetSubArrayOffsetsForParameterSize(device, ramType, 8)  },
                { 16, GetSubArrayOffsetsForParameterSize(device, ramType, 16) },
                { 32, GetSubArrayOffsetsForParameterSize(device, ramType, 32) },
            };
        }

        public NvRamLocations(IDevice device)
        {
            UserSave = new Dictionary<int, Dictionary<int, IParameter>>()
            {
                { 1, new Dictionary<int, IParameter>()  },
                { 8, new Dictionary<int, IParameter>()  },
                { 16, new Dictionary<int, IParameter>() },
                { 32, new Dictionary<int, IParameter>() },
            };
            PowerDownSave = new Dictionary<int, Dictionary<int, IParameter>>()
            {
                { 1, new Dictionary<int, IParameter>()  },
                { 8, new Dictionary<int, IParameter>()  },
                { 16, new Dictionary<int, IParameter>() },
                { 32, new Dictionary<int, IParameter>() },
            };

            var userSaveSubArrayOffsets = GetSubArrayOffsets(device, RAMType.UserSave);
            var powerDownSaveSubArrayOffsets = GetSubArrayOffsets(device, RAMType.PowerDownSave);

            foreach (var menu in device.Menus)
            {
                // Menu 0 is left out of both maps.
                if (menu.Number == 0)
                {
                    continue;
                }

                foreach (var param in menu.Parameters)
                {
                    // -999 marks a missing property. A parameter without both a location type and
                    // a location is left out of the maps.
                    var ramTypeProperty = NvParameterData.GetPropertyInt(param, "LocationType", -999);
                    var locationProperty = NvParameterData.GetPropertyInt(param, "Location", -999);
                    if (ramTypeProperty == -999 || locationProperty == -999)
                    {
                        continue;
                    }

                    switch ((RAMType)ramTypeProperty)
                    {
                        // Volatile parameters have no saved position, and RAM types not listed
                        // here are ignored as well.
                        case RAMType.Volatile:
                            // do nothing
                            break;
                        case RAMType.UserSave:
                            // Adding the sub-array offset makes the location absolute: with Basic
                            // size 10 and Advanced size 0, an Extended parameter at 3 becomes 13.
                            // This throws in three cases: the menu's (Type, SlotNumber) pair has
                            // no offset, the width is not one of the four, or two parameters land
                            // on the same absolute location.
                            locationProperty += userSaveSubArrayOffsets[param.Size][(menu.Type, menu.SlotNumber)];
                            UserSave[param.Size].Add(locationProperty, param);
                            break;
                        case RAMType.PowerDownSave:
                            locationProperty += powerDownSaveSubArrayOffsets[param.Size][(menu.Type, menu.SlotNumber)];
                            PowerDownSave[param.Size].Add(locationProperty, param);
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Returns null for Volatile or any other type, and for positions that hold no parameter; a
        /// width other than 1, 8, 16 or 32 throws KeyNotFoundException.
        /// </summary>
        public IParameter GetParameter(RAMType type, int size, int offset)
        {
            if (type == RAMType.UserSave)
            {
                return UserSave[size].GetValueOrDefault(offset);
            }
            else if (type == RAMType.PowerDownSave)
            {
                return PowerDownSave[size].GetValueOrDefault(offset);
            }
            return null;
        }
    }
}
