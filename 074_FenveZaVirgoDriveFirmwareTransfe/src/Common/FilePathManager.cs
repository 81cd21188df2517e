/*
 * Remembers the last firmware file path chosen for a drive and for each device in its option
 * slots, storing the paths in the imported user settings. The constructor injects the settings
 * store and builds a map from slot number to settings key once, so slots changed later are not
 * seen. A key is "firmwaretool." plus the device name lowercased with spaces removed, and the
 * power-file key adds ".power" to the drive's key. With a null drive or an unmapped slot the key
 * is empty, so reads return an empty string and saves do nothing.
 */
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    internal class FilePathManager
    {
        private readonly Dictionary<SlotNumbers, string> _slotKeyDict;

        [Import("UserSettings", typeof(ISettings))]
        private ISettings _userSettings;

        public FilePathManager(IDevice drive)
        {
            // Imports must be satisfied before any read or save, or _userSettings stays unset.
            IoC.SatisfyImports(this);
            _slotKeyDict = CreateSlotKeyDict(drive);
        }

        public string GetMainFilePath(SlotNumbers slotNumber)
        {
            var key = GetMainKey(slotNumber);
            return GetFilePath(key);
        }

        public string GetPowerFilePath()
        {
            var key = GetPowerKey();
            return GetFilePath(key);
        }

        public void SaveMainFilePath(SlotNumbers slotNumber, string filePath)
        {
            var key = GetMainKey(slotNumber);
            SavePath(key, filePath);
        }

        public void SavePowerFilePath(string filePath)
        {
            var key = GetPowerKey();
            SavePath(key, filePath);
        }

        private static Dictionary<SlotNumbers, string> CreateSlotKeyDict(IDevice drive)
        {
            var slotKeyDict = new Dictionary<SlotNumbers, string>();
            
            if (drive != null)
            {
                // Dictionary.Add throws on a repeated key, so two slots giving the same slot
                // number would make the constructor fail.
                slotKeyDict.Add(SlotNumbers.Drive, CreateKey(drive));
                foreach (var slot in drive.Slots)
                {
                    if (slot.Device != null)
                    {
                        var slotNumber = GetSlotNumber(slot);
                        // Slots whose number converts to None get no key, so later lookups for
                        // them return an empty path.
                        if (slotNumber != SlotNumbers.None)
                        {
                            slotKeyDict.Add(slotNumber, CreateKey(slot.Device));
                        }
                    }
                }
            }
            return slotKeyDict;
        }

        private string GetFilePath(string key)
        {
            // An empty key means the slot or drive was not mapped when the object was built.
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            return _userSettings.ReadString(key, string.Empty);
        }

        private void SavePath(string key, string filePath)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // A new setting is registered and saved at once, while an existing one only has its
            // value changed and no Save is called here.
            var setting = _userSettings.GetSetting(key);
            if (setting == null)
            {
                setting = new SettingValue(key, filePath, string.Empty);
                _userSettings.RegisterSetting(setting);
                _userSettings.Save();
            }
            else
            {
                setting.Value = filePath;
            }
        }

        private static string CreateKey(IDevice device)
        {
            // For example, a device named "Drive X 1" gives the key "firmwaretool.drivex1".
            string deviceName = device.Classifier.DeviceName.Replace(" ", string.Empty).ToLowerInvariant();
            return $"firmwaretool.{deviceName}";
        }

        private static SlotNumbers GetSlotNumber(ISlot slot)
        {
            try
            {
                return (SlotNumbers)slot.Number;
            }
            catch (Exception)
            {
                // Any failure while converting the number falls back to None, which keeps the slot
                // out of the map.
                return SlotNumbers.None;
            }
        }

        private string GetMainKey(SlotNumbers slotNumber)
        {
            if (_slotKeyDict.TryGetValue(slotNumber, out var key))
            {
                return key;
            }
            return string.Empty;
        }

        private string GetPowerKey()
        {
            var driveKey = GetMainKey(SlotNumbers.Drive);
            if (!string.IsNullOrEmpty(driveKey))
            {
                // Continuing the example, the power key becomes "firmwaretool.drivex1.power".
                return $"{driveKey}.power";
            }
            return string.Empty;
        }
    }
}
