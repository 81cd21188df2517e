// Stand-in for Windows.Devices.Bluetooth and Windows.Devices.Bluetooth.Advertisement (WinRT). No
// Bluetooth adapter is present: no device is found by address and a watcher hears no adverts.
namespace Windows.Devices.Bluetooth
{
    using System;
    using Windows.Devices.Enumeration;
    using Windows.Foundation;

    public sealed class BluetoothLEDevice : IDisposable
    {
        private BluetoothLEDevice()
        {
        }

        public DeviceInformation DeviceInformation { get; private set; }

        public static IAsyncOperation<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress) => new CompletedOperation<BluetoothLEDevice>(null);

        public void Dispose()
        {
        }
    }
}

namespace Windows.Devices.Bluetooth.Advertisement
{
    using System.Collections.Generic;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    public sealed class BluetoothLEManufacturerData
    {
        public ushort CompanyId { get; set; }

        public IBuffer Data { get; set; }
    }

    public sealed class BluetoothLEAdvertisement
    {
        public string LocalName { get; set; }

        public IList<BluetoothLEManufacturerData> ManufacturerData { get; } = new List<BluetoothLEManufacturerData>();
    }

    public sealed class BluetoothLEAdvertisementFilter
    {
        public BluetoothLEAdvertisement Advertisement { get; set; } = new BluetoothLEAdvertisement();
    }

    public sealed class BluetoothLEAdvertisementReceivedEventArgs
    {
        private BluetoothLEAdvertisementReceivedEventArgs()
        {
        }

        public ulong BluetoothAddress { get; private set; }

        public short RawSignalStrengthInDBm { get; private set; }

        public BluetoothLEAdvertisement Advertisement { get; private set; }
    }

    public sealed class BluetoothLEAdvertisementWatcher
    {
        /// <summary>
        /// The filter is ignored here; the WinRT watcher passes on only adverts that match it.
        /// </summary>
        public BluetoothLEAdvertisementWatcher(BluetoothLEAdvertisementFilter advertisementFilter)
        {
        }

        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
