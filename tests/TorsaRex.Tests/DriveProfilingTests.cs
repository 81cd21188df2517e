using System;
using System.Linq;
using System.Threading;
using FenveZa.TorsaRex.DriveProfilingTool;
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling;
using Xunit;
using NODE = FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling.ThermalModel.NODE;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The profiler's d.c. link over the shipped sample drive's code table, and the inverter thermal model's
    /// losses over thermal data the test fills in.
    /// </summary>
    public class DriveProfilingTests
    {
        [Fact]
        public void DcLink_OfTheSelectedDrive_RisesWhileRegeneratingToItsStandardRampVoltage()
        {
            var selection = new DriveSelection();
            Assert.True(selection.GetDrivesFromZip());
            Assert.Equal(new[] { "Sample drive 16 A 400 V" }, selection.DriveNames);
            Assert.True(selection.ReadCodeTableFromZip(0));
            var ui = new DataFromUI();
            var dcLink = new DCLink();
            Assert.Equal(CodeTableProcessing.STATUS.CODE_TABLE_PROCESSED,
                CodeTableProcessing.ProcessCodeTable(selection.CodeTable, new ThermalData(), new ThermalMonitoring(), dcLink, new Inverter(), ui));
            ui.LoadDriveConfigDefaults();

            // Up to 50 Hz at rated load for a second, then down to 0 Hz regenerating for half a second.
            ui.ProfilePoints.Add(new ProfilePoint { Time = 1000, OutputFrequency = 50, PercentOfRatedLoad = 100 });
            ui.ProfilePoints.Add(new ProfilePoint { Time = 500, OutputFrequency = 0, PercentOfRatedLoad = -100 });
            var profile = new ProfileGenerator();
            Assert.Equal(0, profile.Run(ui, true, CancellationToken.None, new Progress<int>()));

            Assert.True(dcLink.Run(profile.Power, ui.SupplyVoltage.Value, ui.DCLinkUpperThreshold.Value, false, profile.NumOfSamples));
            double rectified = 400 * Math.Sqrt(2);
            Assert.Equal(rectified, dcLink.Vdc[4000], 6);
            Assert.Equal(780, dcLink.Vdc.Skip(4001).Max());
            Assert.DoesNotContain(true, dcLink.BrakingIGBTOn);

            // With a braking resistor its IGBT takes the regenerated power at the threshold.
            Assert.True(dcLink.Run(profile.Power, 400, 780, true, profile.NumOfSamples));
            Assert.Contains(true, dcLink.BrakingIGBTOn);

            // A supply whose rectified voltage is above the threshold cannot run.
            Assert.False(dcLink.Run(profile.Power, 600, 780, false, profile.NumOfSamples));
        }

        // Continuous operation at 0 Hz (the setting's default) has no electrical period: the profiler reports the
        // profile as too long (-2) rather than crashing.
        [Fact]
        public void ContinuousProfile_AtZeroHertz_IsRefusedAsTooLong()
        {
            var ui = new DataFromUI { OutputFrequencyContinuous = 0 };
            Assert.Equal(-2, new ProfileGenerator().Run(ui, false, CancellationToken.None, new Progress<int>()));
        }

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
