/*
 * Drives a native fixed-point thermal model through a recorded drive profile and collects, for
 * each sample, the switching frequency, the peak junction value, the trip state and debug words.
 * Run resets the native model and converts the current, voltage and power samples to integer
 * scales set by code-table ratings. It then pushes each loss and thermal parameter from the code
 * table and hands over a pinned copy of the table's matrix section before calling Initialise.
 * Finally it steps through the samples repeatNum + 1 times, feeding the native update functions,
 * and the status they return picks the maximum or minimum switching frequency for the next sample.
 */
using System;
using System.Runtime.InteropServices;
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.Maths;

namespace FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling
{
    class ThermalModelEmbeddedInterface
    {
        private const string _DLLPath = "DriveProfilingToolEmbedded.dll";
        /// <summary>
        /// Run reads the returned byte as a MODEL_STATUS, so its values must stay in step with that
        /// enum.
        /// </summary>
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern byte RunAtUpdateRateA();

        /// <summary>
        /// Takes one sample of scaled phase currents, 16-bit duty cycles, switching frequency,
        /// scaled DC voltage and scaled output power. Run calls it just before RunAtUpdateRateA.
        /// </summary>
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void RunAtUpdateRateB(short Iu,
                                                    short Iv,
                                                    short Iw,
                                                    ushort Du,
                                                    ushort Dv,
                                                    ushort Dw,
                                                    byte SwFreq,
                                                    ushort Vdc,
                                                    int OutputPower);

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Task1ms(ushort ThermistorTemp,
                                           byte FanSpeed);

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Background(short IMag);

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Initialise();

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern ushort GetMaximumJunctionTemp();

        /// <summary>
        /// Receives the managed array; the handle held in _matrixHandle keeps that array pinned
        /// after this call returns.
        /// </summary>
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetMatrixPointer(byte[] pMatrixDataStart);

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffAIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffBIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffCIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffADiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffBDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingCoeffCDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutNominalLossVoltageDC(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingRatioIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingRatioDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffAIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffBIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffCIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffADiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffBDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionCoeffCDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingRjcIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionRjcIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutRjcTimeConstantIgbt(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutSwitchingRjcDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutConductionRjcDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutRjcTimeConstantDiode(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutRectifierTestVoltageDC(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutBrakeTestVoltageDC(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutTjMax(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutLowerSwitchFreqTempDelta(UInt16 Arg);
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PutHigherSwitchFreqTempDelta(UInt16 Arg);

        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Reset();

        /// <summary>
        /// [Out] makes the marshaller copy the values written by the native side back into the
        /// managed array passed in. Run passes 14, the same as the length of each DebugData row.
        /// </summary>
        [DllImport(_DLLPath, CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetDevArray([Out]Int32[] pArray, byte numOfBytes);

        /// <summary>
        /// One row of 14 debug values per sample, filled only during the final pass of Run.
        /// </summary>
        public Int32[][] DebugData { get; private set; }
        /// <summary>
        /// The switching frequency in force at the start of each sample. It is overwritten on every
        /// pass, so only the last pass's values remain.
        /// </summary>
        public Int32[] Fsw { get; private set; }
        public Int32[] HighestTj { get; private set; }

        /// <summary>
        /// A latched trip flag per sample: once the native model reports MODEL_TRIP, every later
        /// sample in the run, including those in later passes, reads true.
        /// </summary>
        public Boolean[] DriveTripped { get; private set; }

        /// <summary>
        /// Kept in a field so the pin outlasts Run; it is released only when the next Run replaces
        /// the buffer.
        /// </summary>
        private GCHandle _matrixHandle;

        /// <summary>
        /// Mirrors the byte returned by RunAtUpdateRateA; any other value falls to the default
        /// branch in Run.
        /// </summary>
        private enum MODEL_STATUS
        {
            MODEL_OK = 0,
            SWITCH_DOWN,
            MODEL_TRIP
        }

        /// <summary>
        /// numOfSamples must not exceed the lengths of iRef, vRef, vdc and pout. repeatNum counts
        /// the extra passes beyond the first, and maxFsw and minFsw go straight to the native model
        /// and the modulator.
        /// </summary>
        public void Run(Phasor[] iRef,
                        Phasor[] vRef,
                        double[] vdc,
                        double[] pout,
                        byte maxFsw,
                        byte minFsw,
                        int numOfSamples,
                        double ta,
                        byte[] codeTable,
                        Inverter inverter,
                        int repeatNum)
        {
            // Reset is called once here, so state from a previous Run does not carry in; it is not
            // repeated between passes.
            Reset();
            Fsw = new Int32[numOfSamples];
            HighestTj = new Int32[numOfSamples];
            DriveTripped = new Boolean[numOfSamples];
            // All result arrays are allocated fresh, replacing those from any earlier Run.
            DebugData = new Int32[numOfSamples][];
            for (int j = 0; j < numOfSamples; j++)
            {
                DebugData[j] = new Int32[14];
            }

            //Dynamically configure thermal model based on code table
            int dcVoltageMax = CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_VDC_MAX);
            // The Kc parameter is held in hundredths, so a stored 1250 gives a rating of 12.5.
            double ctRating = CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_KC) * 0.01;
            short[] uref = new short[numOfSamples];
            short[] vref = new short[numOfSamples];
            short[] wref = new short[numOfSamples];
            short[] pmag = new short[numOfSamples];
            UInt16[] scaledVdc = new UInt16[numOfSamples];
            Int32[] Pout = new Int32[numOfSamples];
            // Full-scale power for the Pout scaling is 3 × rating × maximum DC voltage / √2. For
            // example, rating 10 and dcVoltageMax 800 give 24000 / 1.414, about 16971.
            double outputPowerCorrectedforVdc = 3.0 * ctRating * dcVoltageMax / Math.Sqrt(2.0);
            // Equal to 4095 × 4095, so Pout spans ±16769025.
            int outputPowerMax = 16769025;
            for (int j = 0; j < numOfSamples; j++)
            {
                //Convert to integer representation of magnitude of position in space vector plane where 4095 = CTRating * Sqrt(2)
                pmag[j] = (short)(iRef[j].Magnitude * 4095.0 / (ctRating * Math.Sqrt(2.0)));
                // With rating 10 the full scale is 14.14: a magnitude of 7.07 gives 2047, and a
                // magnitude of 20 gives 5791, which is clamped to 4095.
                if (pmag[j] > 4095)
                {
                    pmag[j] = 4095;
                }

                //Convert to phase representation u,v,w. Result will be signed 12 bit integer with 4095 = CTRating * Sqrt(2)
                double ia = iRef[j].X;
                double ib = iRef[j].Y;
                // An inverse Clarke transform from the α/β components, so the three phases sum to
                // zero. For example, ia = 1 and ib = 0 give iu = 1, iv = -0.5 and iw = -0.5.
                double iu = ia;
                double iv = (-ia + Math.Sqrt(3.0) * ib) / 2.0;
                double iw = (-ia - Math.Sqrt(3.0) * ib) / 2.0;

                // Same scale as pmag. The casts truncate toward zero, so 2047.9 becomes 2047.
                uref[j] = (short)(iu * 4095.0 / (ctRating * Math.Sqrt(2.0)));
                vref[j] = (short)(iv * 4095.0 / (ctRating * Math.Sqrt(2.0)));
                wref[j] = (short)(iw * 4095.0 / (ctRating * Math.Sqrt(2.0)));

                // Each phase is clamped to -4096..4095; the negative limit is one code further
                // from zero than the positive one.
                if (uref[j] > 4095)
                {
                    uref[j] = 4095;
                }
                else if (uref[j] < -4096)
                {
                    uref[j] = -4096;
                }

                if (vref[j] > 4095)
                {
                    vref[j] = 4095;
                }
                else if (vref[j] < -4096)
                {
                    vref[j] = -4096;
                }

                if (wref[j] > 4095)
                {
                    wref[j] = 4095;
                }
                else if (wref[j] < -4096)
                {
                    wref[j] = -4096;
                }

                // 4095 stands for dcVoltageMax. For example, 400 against a maximum of 800 gives
                // 2047, and any voltage above the maximum is held at 4095.
                scaledVdc[j] = (UInt16)(vdc[j] * 4095.0 / dcVoltageMax);
                if (scaledVdc[j] > 4095)
                {
                    scaledVdc[j] = 4095;
                }
                // Power maps linearly so that outputPowerCorrectedforVdc reaches outputPowerMax.
                // Half of full-scale power gives 8384512, and negative power is clamped at
                // -16769025.
                Pout[j] = (int)(pout[j] * outputPowerMax / outputPowerCorrectedforVdc);
                if (Pout[j] > outputPowerMax)
                {
                    Pout[j] = outputPowerMax;
                }
                else if (Pout[j] < -outputPowerMax)
                {
                    Pout[j] = -outputPowerMax;
                }
            }

            // Each model parameter is read from the code table and passed as a raw 16-bit value.
            // All of them are set before the matrix pointer and before Initialise.
            PutSwitchingCoeffAIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_A_SW_IGBT));
            PutSwitchingCoeffBIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_B_SW_IGBT));
            PutSwitchingCoeffCIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_C_SW_IGBT));
            PutSwitchingCoeffADiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_A_SW_DIODE));
            PutSwitchingCoeffBDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_B_SW_DIODE));
            PutSwitchingCoeffCDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_C_SW_DIODE));
            PutNominalLossVoltageDC((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_VDC_NOM));
            PutSwitchingRatioIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_SW_RATIO_IGBT));
            PutSwitchingRatioDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_SW_RATIO_DIODE));
            PutConductionCoeffAIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_A_COND_IGBT));
            PutConductionCoeffBIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_B_COND_IGBT));
            PutConductionCoeffCIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_C_COND_IGBT));
            PutConductionCoeffADiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_A_COND_DIODE));
            PutConductionCoeffBDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_B_COND_DIODE));
            PutConductionCoeffCDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.P16.P16_C_COND_DIODE));
            PutSwitchingRjcIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_RJC_IGBT_SW));
            PutConductionRjcIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_RJC_IGBT_COND));
            PutRjcTimeConstantIgbt((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_TC_IGBT));
            PutSwitchingRjcDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_RJC_DIODE_SW));
            PutConductionRjcDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_RJC_DIODE_COND));
            PutRjcTimeConstantDiode((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_TC_DIODE));
            PutRectifierTestVoltageDC((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_VDC_TEST_RECT));
            PutBrakeTestVoltageDC((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_VDC_TEST_BRAKE));
            PutTjMax((UInt16)(CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_TJMAX) * 10)); // convert to deg C * 10.
            PutLowerSwitchFreqTempDelta((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_DELTA_TJ_SWITCH_DOWN));
            PutHigherSwitchFreqTempDelta((UInt16)CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_DELTA_TJ_SWITCH_UP));

            // The matrix data runs from the offset to the end of the code table. It is copied into
            // its own array so the native side gets a buffer that begins at the first matrix byte.
            int matrixOffset = CodeTableProcessing.GetMatrixOffset(codeTable);
            int matrixTableLength = codeTable.Length - matrixOffset;
            byte[] matrixTable = new byte[matrixTableLength];
            for (int j = 0; j < matrixTableLength; j++)
            {
                matrixTable[j] = codeTable[matrixOffset + j];
            }
            // A handle left by an earlier Run is freed before the new copy is pinned, so only one
            // buffer is pinned at a time.
            if (_matrixHandle.IsAllocated)
            {
                _matrixHandle.Free();
            }
            // Pinning stops the garbage collector from moving the array while the native model may
            // hold its address.
            _matrixHandle = GCHandle.Alloc(matrixTable, GCHandleType.Pinned);
            SetMatrixPointer(matrixTable);
            //initialise the thermal model
            UInt16 updateRateAHertz = 4000;
            UInt16 updateRateBHertz = 1000; //Must be same as updateRateAHertz/n where n is an integer

            // Called only after every parameter and the matrix pointer are in place.
            Initialise();

            // Starts at the maximum. Each sample's status decides the frequency for the next
            // sample, and the value carries across passes.
            byte switchingFreq = maxFsw;
            // Once set, this flag is never cleared within Run.
            Boolean driveTripped = false;
            //this assumes that the toolkit program has a reported rating based on the fluid temperature.
            //The assumption is therefore that ambient temp = rating fluid temperature.
            double deltaToolkitRatingAmbientTemp = CodeTableProcessing.GetParameter(codeTable, CodeTableProcessing.PU16.PU16_RATING_TEMPERATURE_ADJUSTMENT) * 0.1;
            // The rating adjustment is in tenths of a degree, so ta 40 with a stored 50 gives 45.
            // Convert.ToUInt16 rounds to the nearest integer and throws OverflowException if the
            // sum is negative or above 65535.
            UInt16 thermistorTemp = Convert.ToUInt16(ta + deltaToolkitRatingAmbientTemp);

            // Runs repeatNum + 1 passes over the same profile without resetting the native model,
            // so each later pass starts from the state the previous one ended in.
            for (int jj = 0; jj <= repeatNum; jj++)
            {
                for (int j = 0; j < numOfSamples; j++)
                {
                    // Recorded before this sample's status is read, so a frequency change shows in
                    // Fsw from the next sample.
                    Fsw[j] = switchingFreq;
                    // True on every 4th sample (j = 0, 4, 8, ...); the fan speed is always passed
                    // as 0.
                    if (j % (updateRateAHertz / updateRateBHertz) == 0)
                    {
                        Task1ms(thermistorTemp, 0);
                    }
                    // The divisor here is 4000 / 4000 = 1, so this branch runs on every sample.
                    if (j % (updateRateAHertz / updateRateAHertz) == 0)
                    {
                        // Duty fractions are scaled to the 16-bit range, so 1.0 becomes 65535 and
                        // 0.5 becomes 32767.
                        double[] duty = inverter.Modulator(vRef[j], Fsw[j], j);
                        UInt16 du = (UInt16)(duty[0] * 65535);
                        UInt16 dv = (UInt16)(duty[1] * 65535);
                        UInt16 dw = (UInt16)(duty[2] * 65535);
                        // This sample's inputs are fed in before RunAtUpdateRateA is asked for its
                        // status.
                        RunAtUpdateRateB(uref[j], vref[j], wref[j], du, dv, dw, switchingFreq, scaledVdc[j], Pout[j]);

                        switch ((MODEL_STATUS)RunAtUpdateRateA())
                        {
                            case MODEL_STATUS.SWITCH_DOWN:
                                switchingFreq = minFsw;
                                break;
                            // A trip latches the flag but leaves the switching frequency as it
                            // was.
                            case MODEL_STATUS.MODEL_TRIP:
                                driveTripped = true;
                                break;
                            // MODEL_OK, or any unlisted status, restores the maximum frequency.
                            default:
                                switchingFreq = maxFsw;
                                break;
                        }
                    }
                    // Debug words are fetched only during the final pass.
                    if (jj == repeatNum)
                    {
                        GetDevArray(DebugData[j], 14);
                    }
                    // Background runs every 40th sample with the scaled current magnitude.
                    if (j % 40 == 0)
                    {
                        Background(pmag[j]);
                    }
                    DriveTripped[j] = driveTripped;
                    // Read after all native calls for this sample have run.
                    HighestTj[j] = GetMaximumJunctionTemp();
                }
            }
        }
    }
}
