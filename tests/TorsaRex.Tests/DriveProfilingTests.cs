using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling;
using Xunit;
using NODE = FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling.ThermalModel.NODE;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The inverter thermal model's losses over thermal data the test fills in (reading that data
    /// from a drive code table needs CodeTableProcessing, which is missing from the part).
    /// </summary>
    public class DriveProfilingTests
    {
        [Fact]
        public void PowerLoss_SplitsSwitchingAndConductionLossesByCurrentDirection_AndChargesRectifierOrBrake()
        {
            var data = new ThermalData
            {
                VdcNom = 600, VdcMax = 800, SwLossRatio_I = 0.5, SwLossRatio_D = 0.5, VdcTestRect = 100, VdcTestBrake = 50,
                CondLoss_I = new double[] { 0, 1, 0 }, CondLoss_D = new double[] { 0, 0.5, 0 },
            };
            data.SwLoss_I[2] = 0.001;  // 1 mJ a pulse
            data.SwLoss_D[2] = 0.0005;
            var model = new ThermalModel();

            // Iu = 10 A, Iv = Iw = -5 A at 700 V (switching losses at 0.75 of rated), 4 kHz, 50 % duty.
            double[] loss = model.CalculatePowerLoss(new Phasor(10, 0), 700, 0.5, 0.5, 0.5, 7000, false, 4, data);
            Assert.Equal(8, loss[(int)NODE.IUU], 9);
            Assert.Equal(4, loss[(int)NODE.DUL], 9);
            Assert.Equal(0, loss[(int)NODE.IUL]);
            Assert.Equal(5.5, loss[(int)NODE.IVL], 9);
            Assert.Equal(2.75, loss[(int)NODE.DVU], 9);
            Assert.Equal(1000, loss[(int)NODE.RECTIFIER], 9);
            Assert.Equal(0, loss[(int)NODE.BRAKE_IGBT]);

            // Regenerating with the brake on; duty 0 leaves no switching loss on U.
            loss = model.CalculatePowerLoss(new Phasor(10, 0), 700, 0, 0.5, 0.5, -700, true, 4, data);
            Assert.Equal(0, loss[(int)NODE.IUU]);
            Assert.Equal(10 * 0.5, loss[(int)NODE.DUL], 9);
            Assert.Equal(0, loss[(int)NODE.RECTIFIER]);
            Assert.Equal(50, loss[(int)NODE.BRAKE_IGBT], 9);
        }
    }
}
