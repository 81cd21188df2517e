/*
 * Holds device loss coefficients, DC-link voltage limits and thermal impedance matrices for the
 * thermal model. ThermalMonitoring reads the loss terms, the voltage limits, two Zjc entries and
 * the fixed temperature adjustment when it estimates junction temperatures.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Maths;

namespace FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling
{
    public class ThermalData
    {
        public double VdcNom { get; set; }
        public double VdcMax { get; set; }
        public double SwLossRatio_I { get; set; }
        public double SwLossRatio_D { get; set; }
        public double Kc { get; set; }
        /// <summary>
        /// GetPowerLoss uses the three entries as a quadratic in current: index 0 multiplies the
        /// square, 1 the current and 2 is the constant.
        /// </summary>
        public double[] SwLoss_I = new double[3];
        public double[] SwLoss_D = new double[3];
        public double[] CondLoss_I { get; set; } = new double[3];
        public double[] CondLoss_D { get; set; } = new double[3];
        public Matrix[,,] Zjc { get; set; } = new Matrix[12, 12, 1];
        public Matrix[,,] Zca { get; set; } = new Matrix[12, 14, 2];
        public double VdcTestRect { get; set; }
        public double VdcTestBrake { get; set; }
        public double FixedTemperatureAdjustment { get; set; }
        public bool FanModellingRequired { get; set; }

    }
}
