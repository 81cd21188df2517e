/*
 * Sorts a device into product families by testing its classifier against fixed product codes
 * through Products.IsOneOf. The device is dereferenced null-conditionally, so a null device passes
 * a null classifier on to IsOneOf.
 */
using FenveZa.Devices;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Utilities
{
    public static class DeviceUtilities
    {
        private const int HeliumProduct = 512;
        private const int Elevator30WProduct = 8;
        private const int Elevator50WProduct = 9;
        private const int Elevator70WProduct = 33;
        private const int ElevatorSafetyProduct = 70;
        private const int OlympianRefreshProduct = 768;
        private const int OlympianProduct = 256;
        private const int LanterixProduct = 7;

        public static bool IsHelium(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, HeliumProduct);
        }

        public static bool IsElevator(IDevice device)
        {
            // Elevator covers four separate product codes, and a match on any one of them is
            // enough.
            return Products.IsOneOf(device?.Classifier, Elevator30WProduct) || Products.IsOneOf(device?.Classifier, Elevator50WProduct)
                || Products.IsOneOf(device?.Classifier, Elevator70WProduct) || Products.IsOneOf(device?.Classifier, ElevatorSafetyProduct);
        }

        public static bool IsOlympianRefresh(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, OlympianRefreshProduct);
        }

        public static bool IsOlympian(IDevice device)
        {
            // The refresh code is ruled out first, so IsOlympian and IsOlympianRefresh cannot both
            // return true for the same device.
            return !Products.IsOneOf(device?.Classifier, OlympianRefreshProduct) && Products.IsOneOf(device?.Classifier, OlympianProduct);
        }

        public static bool IsLanterix(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, LanterixProduct);
        }
    }
}
