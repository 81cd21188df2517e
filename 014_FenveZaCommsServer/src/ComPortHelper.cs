using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class provides helpers that do work with the local com port devices.
    /// </summary>
    public static class ComPortHelper
    {
        #region Imports

        /// <summary>
        /// Function retrieves the class Guids associated with a class name.
        /// The guids are retrieved in the order in which they appear in the 
        /// registry, and the system class guid, whose alphanumeric name is 
        /// always “Legacy”, always appears before other classes. 
        /// </summary>
        /// <param name="classN">A pointer to a GUID of the device setup class for which to retrieve class GUIDs. If ClassGuidsList is NULL, this parameter is optional and can be set to NULL. </param>
        /// <param name="guids">A reference to a buffer in which the function returns an array of class GUIDs associated with the specified class name.</param>
        /// <param name="classNameSize">The number of GUIDs that ClassGuidsList can contain.</param>
        /// <param name="reqSize">A pointer to a variable that this function sets, on return, to the required number of GUIDs in the array. If this number is greater than ClassGuidArraySize, the function returns FALSE and SetupDiClassGuidsFromName returns a failure code of ERROR_INSUFFICIENT_BUFFER.</param>
        [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
        private static extern bool SetupDiClassGuidsFromNameA(string classN, ref Guid guids, UInt32 classNameSize, ref UInt32 reqSize);

        const int DigcfPresent = 0x00000002;

        private const int MaxDevLen = 1000;   // Size of a device info string.

        /// <summary>
        /// Function retrieves information about device classes
        /// </summary>
        /// <param name="classGuid">GUID for a device setup class or a device interface class.</param>
        /// <param name="enumerator">NULL Any number, if a Plug & Play ID is specified in the PnPEnumerator parameter. Or, one of the following input values.
        /// ACPI For an ACPI boot device.
        /// 
        /// ACPI_HAL For a HAL/ACPI device.
        /// 
        /// BC For a serial device that is connected to a BC device.
        /// 
        /// BCSP For a serial device that is connected to a BCSP device.
        /// 
        /// BTHENUM For a serial device that is paired with a Bluetooth device. 
        /// 
        /// ESDISK To use a Microdrive as a removable storage device.
        /// 
        /// FireWire For a 1394 device.
        /// 
        /// FLASH To use Flash memory as a removable storage device.
        /// 
        /// HDAUDIO For a High Definition Digital Audio device.
        /// 
        /// HID For a USB, Human Interface Device.
        /// 
        /// ISAPNP For a PnP ISA device. 
        /// 
        /// MF For a MicroDrive device.
        /// 
        /// NE2000_PCI For a PCI Ethernet card. 
        /// 
        /// PCI For a PCI device.
        /// 
        /// PCMCIA For a PCCARD device. 
        /// 
        /// PCMCIA_UNKNOWN To use an unknown PCCARD.
        /// 
        /// PCIIDE For a PCI IDE device.
        /// 
        /// PNPBIOS For a BIOS hardware support.
        /// 
        /// SBP2For an 1394 SBP2- supported device.
        /// 
        /// SD2 For an SD card.
        /// 
        /// UDIDE For a formerly-supported IDE device.
        /// 
        /// USB For a USB device.
        /// 
        /// USBSTOR For a USB storage device.
        /// 
        /// USB_UNKNOWN For an unknown USB device type.
        /// 
        /// USBCOMPOSITE For a USB composite device.
        /// 
        /// USBSTOR_COMPOSITE for a SCSI floppy disk drive device.
        /// 
        /// VMBUS For a VMBus device.
        /// 
        /// VMRAW_SCSI For a VMRaw SCSI split device. </param>
        /// <param name="hwndParent">Optional handle to the top-level window to use for any user interface that is related to nondevice-specific actions. If the caller is installing the device's class installer, this parameter is required. Otherwise, it is optional, and set to NULL if not used.</param>
        /// <param name="flags">Flags that control which devices are included in the device information set.</param>
        [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SetupDiGetClassDevsA(
           ref Guid classGuid,
           uint enumerator,
           IntPtr hwndParent,
           uint flags);

        /// <summary>
        /// Function returns a SP_DEVINFO_DATA structure that specifies a device information element in a device information set.
        /// </summary>
        /// <param name="deviceInfoSet">Handle to the device information set for which to return an SP_DEVINFO_DATA structure that represents a device information element.</param>
        /// <param name="memberIndex">Zero-based index of the device information element to retrieve.</param>
        /// <param name="deviceInfoData">A reference to a structure that receives information about the enumerated element.</param>
        [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
        private static extern bool SetupDiEnumDeviceInfo(
            IntPtr deviceInfoSet,
            uint memberIndex,
            SpDevinfoData deviceInfoData);

        /// <summary>
        /// Function deletes a device information set and frees all associated memory.
        /// </summary>
        /// <param name="deviceInfoSet">Handle to the device information set to delete.</param>
        [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// Function retrieves a specified Plug and Play device property.
        /// </summary>
        /// <param name="deviceInfoSet">Handle to the device information set that contains a device information element that represents the device for which to retrieve a device property.</param>
        /// <param name="deviceInfoData">A reference to an SP_DEVINFO_DATA structure that defines the device instance. This is the device information element.</param>
        /// <param name="property">SPDRP_FRIENDLYNAME Valid only if the device is enumerated by a bus driver that supports a friendly name for a device, for example, the USB driver.
        /// 
        /// SPDRP_DEVICEDESC If SetupDiGetDeviceRegistryProperty is called before the device's DIF_INSTALLDEVICE request completes, this property represents a generic device description. After DIF_INSTALLDEVICE completes, this property represents a device-specific description.</param>
        /// <param name="propertyRegDataType">A reference to a variable of type DWORD, that indicates the registry property data type of the data returned in the buffer to which PropertyBuffer points, and can be one of the following REG_* values defined in winnt.h:
        /// 
        /// REG_DWORD  A 32-bit number.
        /// 
        /// REG_DWORD_LITTLE_ENDIAN  A 32-bit number in little-endian format (same as REG_DWORD).
        /// 
        /// REG_DWORD_BIG_ENDIAN  A 32-bit number in big-endian format.
        /// 
        /// REG_BINARY  Binary data in any form. If data type is REG_BINARY, the registry value is a hardware property that can take on one or more arbitrary values.
        /// 
        /// REG_EXPAND_SZ A null-terminated string that contains unexpanded references to environment variables. The string will be expanded when it is retrieved by a registry function such as RegQueryValueEx. For example, the string "%SystemRoot%" is an unexpanded environment string. 
        /// 
        /// REG_LINK  A symbolic link (unicode).
        /// 
        /// REG_MULTI_SZ An array of null-terminated strings, terminated by two null characters.  For example, the string "ab\0cd\0ef\0" is a list of three strings, "ab", "cd", and "ef" - each terminated with a null.  Note that the array must be terminated by two null characters to signal the termination of the array and also the termination of the last string. 
        /// 
        /// REG_NONE No defined value type.
        /// 
        /// REG_QWORD  A 64-bit number.
        /// 
        /// REG_QWORD_LITTLE_ENDIAN  A 64-bit number in little-endian format (same as REG_QWORD).
        /// 
        /// REG_SZ A null-terminated string. This will be either a Unicode or an ANSI string, depending on whether you use the Unicode or ANSI functions.</param>
        /// <param name="propertyBuffer">A caller-allocated buffer that receives the requested property that is associated with the device.
        /// 
        /// If PropertyBufferSize is zero and the PropertyBuffer parameter is NULL, then RequiredSize is still set to the size of buffer required.
        /// 
        /// If PropertyBuffer is NULL, then the function returns a value of TRUE, and PropertyRegDataType is ignored.
        /// 
        /// The returned String must be double null-terminated; to specify a multi-string value using SetupDiSetDeviceRegistryProperty, the PropertyBuffer Buffer needs to be double null-terminated.</param>
        /// <param name="propertyBufferSize">Caller-supplied buffer size, in bytes, of the buffer pointed to by PropertyBuffer.</param>
        /// <param name="requiredSize">A reference to a variable of type DWORD that receives the size, in bytes, of the requested property. If the function fails with ERROR_INSUFFICIENT_BUFFER, set RequiredSize to the required size.
        /// 
        /// A caller may set PropertyBufferSize to zero, and PropertyBuffer to NULL, to determine the size of the requested property without retrieving the requested property.</param>
        [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
        private static extern bool SetupDiGetDeviceRegistryPropertyA(
          IntPtr deviceInfoSet,
           SpDevinfoData deviceInfoData,
           uint property,
           uint propertyRegDataType,
           StringBuilder propertyBuffer,
           uint propertyBufferSize,
           IntPtr requiredSize);

        #endregion

        #region Implementation

        /// <summary>
        /// Struct used in setup functions to enumerate devices.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class SpDevinfoData
        {
            /// <summary>
            /// Size of this structure, in bytes. Set this member to the size, in bytes, of SP_DEVINFO_DATA.
            /// </summary>
            public int cbSize;

            /// <summary>
            /// If a setup class installer reads this member, it must ignore it.
            /// </summary>
            public Guid ClassGuid;

            /// <summary>
            /// Opaque handle to the devnode, this is the child of a devnode that represents the instance of a PnP device. A device instance identifies a device that is physically attached to the computer. 
            /// </summary>
            public int DevInst;

            /// <summary>
            /// If a setup class installer reads this member, it must ignore it.
            /// </summary>
            public ulong Reserved;
        }


        /// <summary>
        /// Enumerate com port devices
        /// </summary>
        /// <param name="deviceIndex">Current port number</param>
        /// <param name="className">Port class name</param>
        /// <returns>The registry port name, if no further ports, returns string.empty</returns>
        private static string EnumerateDevices(uint deviceIndex, string className)
        {
            // Get Class GUID of "Ports" class.
            const UInt32 deviceArraySize = 0;
            // The first call passes a zero-size buffer so that setupapi reports how many GUIDs the
            // class name maps to.
            UInt32 requiredPropertyArraySize = deviceArraySize;
            Guid[] guidArray = new Guid[1];

            // Declaration of struct to store enumerated devices.
            SpDevinfoData deviceInfo = new SpDevinfoData();

            // Buffer for "Friendly Name"
            StringBuilder deviceName = new StringBuilder();
            IntPtr deviceInfoSet;
            bool success = SetupDiClassGuidsFromNameA(className, ref guidArray[0], deviceArraySize, ref requiredPropertyArraySize);
            // Check whether required device count is not zero.
            if (requiredPropertyArraySize == 0)
            {
                // A required count of zero means the class name matched no setup class.
                throw new ArgumentException("Invalid class name", "className");
            }
            if (!success)
            {
                // The buffer was too small, so the call is repeated with room for every GUID; only
                // the first one is used afterwards.
                guidArray = new Guid[requiredPropertyArraySize];
                if ((!SetupDiClassGuidsFromNameA(className, ref guidArray[0], requiredPropertyArraySize, ref requiredPropertyArraySize))
                    || requiredPropertyArraySize == 0)
                {
                    throw new ArgumentException("Invalid class name", "className");
                }
            }
            // Get handle to "Ports" device information.
            deviceInfoSet = SetupDiGetClassDevsA(ref guidArray[0], 0, IntPtr.Zero, DigcfPresent);
            // SetupDiGetClassDevsA reports failure with INVALID_HANDLE_VALUE (-1), not with a null
            // handle.
            if (deviceInfoSet == InvalidHandleValue)
            {
                throw new InvalidOperationException(string.Format("Device information is unavailable for device {0}", guidArray[0]));
            }
            // 28 is the size of SP_DEVINFO_DATA on 32-bit Windows and 32 on 64-bit Windows, and
            // setupapi rejects the structure if cbSize does not match.
            deviceInfo.cbSize = IntPtr.Size == 8 ? 32 : 28;
            deviceInfo.DevInst = 0;
            deviceInfo.ClassGuid = Guid.Empty;
            deviceInfo.Reserved = 0;
            // Check for device information data.
            if (!SetupDiEnumDeviceInfo(deviceInfoSet, deviceIndex, deviceInfo))
            {
                SetupDiDestroyDeviceInfoList(deviceInfoSet);
                return string.Empty;
            }
            // Application code to check information about each bus.
            deviceName.Capacity = MaxDevLen;
            // Retrieve the friendly name of the device information element.
            if (!SetupDiGetDeviceRegistryPropertyA(deviceInfoSet, deviceInfo, SpdrpFriendlyname, 0, deviceName, MaxDevLen, IntPtr.Zero)
                && !SetupDiGetDeviceRegistryPropertyA(deviceInfoSet, deviceInfo, SpdrpDevicedesc, 0, deviceName, MaxDevLen, IntPtr.Zero))
            {
                SetupDiDestroyDeviceInfoList(deviceInfoSet);
                throw new InvalidOperationException(string.Format("Incorrect device name {0}", deviceName));
            }

            SetupDiDestroyDeviceInfoList(deviceInfoSet);
            return deviceName.ToString();
        }

        #endregion

        /// <summary>
        /// Returns a list of all the com ports on the current machine
        /// </summary>
        /// <returns>Generic list containing all com ports</returns>
        public static List<ComPortInformation> GetPorts()
        {
            List<ComPortInformation> portsInformation = new List<ComPortInformation>();
            uint deviceIndex = 0;
            // Entries whose name has no COM# are skipped but do not end the enumeration; only an
            // empty name does.
            string portName;
            try
            {
                portName = EnumerateDevices(deviceIndex++, "Ports");
            }
            catch (DllNotFoundException)
            {
                // No SetupAPI (not Windows, e.g. Mono): only the ports SerialPort reports below.
                portName = null;
            }
            // Enumerate devices
            while (!string.IsNullOrEmpty(portName))
            {
                // Test if the port is a COM port.
                if (ComPortInformation.IsValidFriendlyName(portName))
                    portsInformation.Add(new ComPortInformation(portName));
                portName = EnumerateDevices(deviceIndex++, "Ports");
            }

            // Ports reported by SerialPort but not found by setupapi are added with their number
            // only. A number already in the list is set to 0, which marks it as a duplicate and
            // ends the inner loop.
            string[] simpleNames = SerialPort.GetPortNames();
            foreach (string name in simpleNames)
            {
                int portNumber = ComPortInformation.GetPortNumberFromSimpleName(name);
                for (int i = 0; i < portsInformation.Count && portNumber > 0; i++)
                {
                    if (portsInformation[i].PortNumber == portNumber)
                        portNumber = 0;
                }
                if (portNumber > 0)
                    portsInformation.Add(new ComPortInformation(portNumber));
            }

            return portsInformation;
        }

        [Obsolete("Use System.IO.Ports.SerialPort.GetPortNames")]
        public static IEnumerable<string> GetComPortNumbers()
        {
            string[] names = SerialPort.GetPortNames();
            // Sorting is ordinal on the string, so COM10 comes before COM2.
            Array.Sort(names);
            foreach (string item in names)
                yield return item;
        }

        /// <summary>
        /// Returns a com port information instance that relates to the supplied port number
        /// </summary>
        /// <param name="portNumber">The port number being described</param>
        /// <returns>Com port description class, or null is port not found</returns>
        public static ComPortInformation GetInformationForPort(int portNumber)
        {
            // Every lookup re-enumerates all devices, and the first entry with the matching number
            // wins.
            foreach (ComPortInformation information in GetPorts())
                if (information.PortNumber == portNumber)
                    return information;

            return null;
        }

        private static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

        private const int SpdrpFriendlyname = 12;
        private const int SpdrpDevicedesc = 0x00000000;  // DeviceDesc (R/W)

    }
}
