/*
 * Static helpers for the parameter comparison views: they find the drive that owns a tree item,
 * launch a view through that drive's command, and turn device types into display strings.
 * DoLaunchView depends on GetDevice, so a parameter that is not a CTItem, or that yields no drive,
 * does nothing.
 */
using System;
using System.Windows.Input;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Helpers
{
    internal class CompareHelper
    {
        /// <summary>
        /// The stored value of this key differs from the field name, so match on the value.
        /// </summary>
        public static String FileToDefaultsArgument = "FileToDriveDefaults";
        public static String FilePathToDefaultsArgument = "FilePathToDefaultsArgument";
        public static String DeviceToDefaultsArgument = "DeviceToDefaults";
        public static String FileToDriveValuesArgument = "FileToDriveValuesArgument";
        public static String FileToFile1Argument = "File1";
        public static String FileToFile2Argument = "File2";

        internal static IDrive GetDevice(object parameter)
        {
            CTItem ctItem = parameter as CTItem;
            if (ctItem != null)
            {
                // The as cast turns any non-IDrive result into null instead of throwing.
                return CTItem.RecursiveParentLookup<IDrive>(ctItem) as IDrive;
            }
            return null;
        }

        internal static void DoLaunchView(object parameter, ParameterCompareViewInfo info)
        {
            IDrive device = GetDevice(parameter);
            if (device != null)
            {
                ICommand cmd = device.GetViewLaunchCommand();
                // A drive without a launch command makes this a silent no-op; info goes to the
                // command as its parameter.
                if (cmd != null)
                {
                    cmd.Execute(info);
                }
            }
        }

        internal static String DeviceTypeToString(DeviceType dt)
        {
            switch (dt)
            {
                case DeviceType.drive: return SR.DeviceTypeDrive;
                case DeviceType.option: return SR.DeviceTypeOption;
            }
            // Any other value, including undefined enum values, falls back to the unknown label.
            return SR.DeviceTypeUnknown;
        }
    }
}
