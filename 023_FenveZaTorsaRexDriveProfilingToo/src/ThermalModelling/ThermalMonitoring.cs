/*
 * Tracks junction temperatures sample by sample: it latches a trip once the hottest junction
 * reaches TjMax and moves between a maximum and a minimum switching frequency with hysteresis.
 * Initialise must run before Run, because it sizes the per-sample arrays and resets the trip and
 * frequency state. TjMax and the two deltas are set separately through their properties. To return
 * to the higher frequency, Run estimates junction temperatures from case-to-ambient rises plus
 * losses that GetPowerLoss computes from the ThermalData parameters.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using System;

namespace FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling
{
    public class ThermalMonitoring
    {
        private bool _driveTripped;
        private ThermalData _thermalData;
        private double _ta;
        private int _maxSwitchingFreq;
        private int _minSwitchingFreq;
        /// <summary>
        /// The frequency in force, in kHz; Run switches it and the Fsw property exposes it.
        /// </summary>
        private int _activeFsw;
        public double TjMax { get; set; }
        public double DeltaTjSwitchDown { get; set; }
        public double DeltaTjSwitchUp { get; set; }
        public int Fsw
        {
            get
            {
                return _activeFsw;
            }
        }
        public double[] HighestTj { get; private set; }

        public bool[] DriveTripped { get; private set; }
        /// <summary>
        /// Set on the first switch-down and stays true until Initialise is called again.
        /// </summary>
        public bool SwitchDownHasOccurred { get; private set; }

        public void Initialise(int maxSwitchFreqkHz,
                               int minSwitchFreqkHz,
                               ThermalData thermalData,
                               double ta,
                               int numOfSamples)
        {
            _maxSwitchingFreq = maxSwitchFreqkHz;
            _minSwitchingFreq = minSwitchFreqkHz;
            _activeFsw = _maxSwitchingFreq;
            DriveTripped = new bool[numOfSamples];
            HighestTj = new double[numOfSamples];
            _thermalData = thermalData;
            _ta = ta;
            _driveTripped = false;
            SwitchDownHasOccurred = false;
        }

        /// <summary>
        /// Expects at least 12 entries in both tj and tca; sampleNum indexes the arrays sized by
        /// Initialise.
        /// </summary>
        public void Run(double[] tj,
                        double[] tca,
                        Phasor iRef,
                        double vdc,
                        int sampleNum)
        {
            // Because the search starts at 0.0, the maximum is floored at zero if every junction
            // reads below zero.
            double maxTj = 0.0;
            for (int i = 0; i < 12; i++)
            {
                if (tj[i] > maxTj)
                {
                    maxTj = tj[i];
                }
            }
            // The trip latches: once set it stays true for every later sample until Initialise.
            if (maxTj >= TjMax)
            {
                _driveTripped = true;
            }
            DriveTripped[sampleNum] = _driveTripped;
            HighestTj[sampleNum] = maxTj;

            // When the two limits are equal or inverted there is nothing to switch, so only the
            // trip and the peak are recorded.
            if (_maxSwitchingFreq > _minSwitchingFreq)
            {
                // For example, TjMax 150 with DeltaTjSwitchDown 10 drops to the minimum frequency
                // once the peak reaches 140.
                if (maxTj >= (TjMax - DeltaTjSwitchDown))
                {
                    if (_activeFsw > _minSwitchingFreq)
                    {
                        _activeFsw = _minSwitchingFreq;
                        SwitchDownHasOccurred = true;
                    }
                }
                else if (_activeFsw < _maxSwitchingFreq)
                {
                    // Finds the hottest case-to-ambient rise among entries 0 to 5 and among
                    // entries 6 to 11, each floored at zero.
                    double tca1 = 0.0;
                    for (int i = 0; i <= 5; i++)
                    {
                        if (tca[i] > tca1)
                        {
                            tca1 = tca[i];
                        }
                    }
                    double tca2 = 0.0;
                    for (int i = 6; i <= 11; i++)
                    {
                        if (tca[i] > tca2)
                        {
                            tca2 = tca[i];
                        }
                    }

                    // Losses at the maximum frequency: IGBT loss for the first group and diode
                    // loss for the second.
                    double l1MaxSwitching = GetPowerLoss(iRef, vdc, _maxSwitchingFreq, true);
                    double l2MaxSwitching = GetPowerLoss(iRef, vdc, _maxSwitchingFreq, false);

                    // Each loss times a single Rth from Zjc gives a steady-state junction rise;
                    // for example, 50 W through 0.4 gives 20.
                    double tj1HeatingMaxSwitching = l1MaxSwitching * _thermalData.Zjc[0, 0, 0].Rth;
                    double tj2HeatingMaxSwitching = l2MaxSwitching * _thermalData.Zjc[6, 6, 0].Rth;

                    double tj1MaxSwitching = tca1 + tj1HeatingMaxSwitching + _ta + _thermalData.FixedTemperatureAdjustment;
                    double tj2MaxSwitching = tca2 + tj2HeatingMaxSwitching + _ta + _thermalData.FixedTemperatureAdjustment;

                    // Switches back only when both estimates are below TjMax - DeltaTjSwitchUp.
                    // The gap between the two thresholds gives the hysteresis.
                    if (Math.Max(tj1MaxSwitching, tj2MaxSwitching) < TjMax - DeltaTjSwitchUp)
                    {
                        _activeFsw = _maxSwitchingFreq;
                    }
                }
            }
        }

        /// <summary>
        /// Returns switching plus conduction loss for the IGBT or the diode at the given current
        /// magnitude, DC voltage and frequency in kHz.
        /// </summary>
        private double GetPowerLoss(Phasor iRef,
                                    double vdc,
                                    int fsw,
                                    bool modelIGBT)
        {
            double[] swLoss, condLoss;
            double sw_loss_ratio;
            // The phasor magnitude is used directly as the RMS current in both loss polynomials.
            double i_rms = iRef.Magnitude;

            if (modelIGBT == true)
            {
                swLoss = _thermalData.SwLoss_I;
                condLoss = _thermalData.CondLoss_I;
                sw_loss_ratio = _thermalData.SwLossRatio_I;
            }
            else
            {
                swLoss = _thermalData.SwLoss_D;
                condLoss = _thermalData.CondLoss_D;
                sw_loss_ratio = _thermalData.SwLossRatio_D;
            }

            //Switching Losses (at nominal DC link) - Scaled directly from toolkit parameters
            double sw_loss = (swLoss[0] * i_rms * i_rms) + (swLoss[1] * i_rms) + swLoss[2];

            //Calculate input dependent effect on switching loss
            double sw_loss_total;
            // The voltage factor is the ratio at or below VdcNom and rises linearly to 1 at
            // VdcMax. For example, ratio 0.6, VdcNom 560, VdcMax 800 and vdc 680 give 0.6 + 0.4 ×
            // 120 / 240 = 0.8.
            if (vdc <= _thermalData.VdcNom)
            {
                sw_loss_total = sw_loss_ratio;
            }
            else if (vdc < _thermalData.VdcMax)
            {
                sw_loss_total = sw_loss_ratio + (1.0 - sw_loss_ratio) * (vdc - _thermalData.VdcNom) / (_thermalData.VdcMax - _thermalData.VdcNom);
            }
            else
            {
                sw_loss_total = 1.0;
            }

            //And include effect of switching frequency on switching losses
            double switchingLossW = sw_loss * sw_loss_total * fsw * 1000.0;

            // Conduction loss is simple second order polynomial
            double conductionLossW = (condLoss[0] * i_rms * i_rms) + (condLoss[1] * i_rms) + condLoss[2];

            // switchingLossW multiplies fsw by 1000 because fsw is in kHz; at 4 kHz the scaled
            // switching loss is multiplied by 4000.
            return switchingLossW + conductionLossW;
        }
    }
}
