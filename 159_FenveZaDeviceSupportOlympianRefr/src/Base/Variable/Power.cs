/*
 * Derives the power variable range as ±(1.73205 × maximum AC voltage × maximum drive current /
 * 1000). This is the three-phase formula with √3, taking both maxima from the AcVoltage and
 * DriveCurrent variables.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using System;

    using FenveZa.Devices;
    using FenveZa.Extensions;
    using FenveZa.Parameters;

    using NLog;

    using Math = System.Math;

    [DeviceVariableMetadataAttributes("VM_POWER", 3)]
    public class Power : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum;
            AcVoltage voltage = new AcVoltage();
            DriveCurrent current = new DriveCurrent();
            // For example, 480 and 10 give 1.73205 × 4800 / 1000 ≈ 8.31.
            maximum = 1.73205m * (voltage.Maximum(device) * current.Maximum(device)) / 1000;
            maximum.Clamp(9999.99m, 0);
            return maximum;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
