/*
 * Runs the harmonic measurement as a polling state machine over DriveAccess parameter reads and
 * writes. Run first connects and checks the firmware, the drive mode, the torque mode and whether
 * CTC is enabled. It then loops over the harmonics from MinHarmonic to MaxHarmonic: it requests
 * each one, polls until a result is ready, decodes it, looks up any matching CTC parameters and
 * reports them through IProgress. The loop ends only on cancellation or on an error string.
 * DisconnectComms closes the connection that Run opened.
 */
using System;
using FenveZa.TorsaRex.Common;
using System.Threading;

namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool
{
    class HarmonicTest
    {
        enum State
        {
            CheckDrive,
            StartHarmonicTest,
            WaitForHarmonicMeasurement,
            ReturnResult
        }
        /// <summary>
        /// A single instance is reused for every report, and its fields are overwritten on each
        /// pass through ReturnResult.
        /// </summary>
        public class HarmonicData
        {
            public int Harmonic;
            public int NextHarmonic; // Don't necessarily move from harmonic to harmonic in numerical order
            public double SinComponent;
            public double CosComponent;
            public double SinParameter;
            public double CosParameter;
            public HarmonicData()
            {
                Harmonic=1;
                NextHarmonic = 1;
                SinComponent = 0;
                CosComponent = 0;
                SinParameter = 0;
                CosParameter = 0;
            }
        }
        /// <summary>
        /// Only Run reads these; both must be set before Run starts.
        /// </summary>
        public int MinHarmonic { private get; set; }
        public int MaxHarmonic { private get; set; }

        /// <summary>
        /// Cancellation is checked only between states, so a pending parameter access finishes
        /// first. Each check failure returns a message immediately.
        /// </summary>
        public string Run(DriveAccess Comms, IProgress<HarmonicData> NewData, CancellationToken Cancel)
        {
            HarmonicData data = new HarmonicData();
            int harmonic = 1;
            State state = State.CheckDrive;
            while (!Cancel.IsCancellationRequested)
            {
                switch (state)
                {
                    case State.CheckDrive:
                        Comms.ConnectToDrive();
                        // Check coms, firmware version, comms select, torque mode
                        if (!Comms.ReadParameter(11, 70)) return "Comms failed";
                        if (Comms.ReadResponseInt < 4300) return "Invalid firmware";
                        if (!Comms.ReadParameter(11, 84)) return "Comms failed";
                        if (Comms.ReadResponseInt < 2 || Comms.ReadResponseInt > 3) return "Invalid drive mode";
                        if (!Comms.ReadParameter(4, 11)) return "Comms failed";
                        // Accepts a value of 1 or less, or exactly 4; 2, 3 and values above 4 are
                        // rejected.
                        if (Comms.ReadResponseInt > 1 && Comms.ReadResponseInt != 4) return "Invalid torque mode"; // Accept 4T0 or 4T1n as valid
                        // Check if enabled
                        if (!Comms.ReadParameter(4, 65)) return "Comms failed";
                        if (Comms.ReadResponseInt == 0 || Comms.ReadResponseInt == 3) return "CTC not enabled";
                        harmonic = MinHarmonic;
                        state = State.StartHarmonicTest;
                        break;
                    case State.StartHarmonicTest:
                        if (!Comms.WriteParameter(97, 32, harmonic, 0)) return "Comms failed";
                        state = State.WaitForHarmonicMeasurement;
                        break;
                    case State.WaitForHarmonicMeasurement:
                        // Check drive is enabled
                        if (!Comms.ReadParameter(10, 2)) return "Comms failed";
                        if (Comms.ReadResponseInt == 0) return "Drive not enabled";
                        // Check to see if data is available
                        if (!Comms.ReadParameter(97, 33)) return "Comms failed";
                        if (Comms.ReadResponseInt!=0) state = State.ReturnResult;
                        break;
                    case State.ReturnResult:
                        data.Harmonic = harmonic;
                        if (!Comms.ReadParameter(97, 34)) return "Comms failed";
                        // The result packs two signed 16-bit values scaled by 100, with sine in
                        // the upper half and cosine in the lower. Example: 250*65536 + 65336 gives
                        // x = 250 (2.50) and y = -200 (-2.00).
                        short x = (short)(Comms.ReadResponseInt >> 16);
                        short y = (short)Comms.ReadResponseInt;
                        data.SinComponent = x / 100.0;
                        data.CosComponent = y / 100.0;
                        // Find the CTC parameters
                        bool found = false;
                        for (int i = 1; (i <= 4) && (!found); i++)
                        {
                            // Four slots are searched, starting at 4.77, 4.80, 4.83 and 4.86; each
                            // holds a harmonic number followed by its sine and cosine values.
                            int startParameter = 77 + 3 * (i - 1);
                            if (!Comms.ReadParameter(4, startParameter)) return "Comms failed";
                            if (Comms.ReadResponseInt == data.Harmonic)
                            {
                                Comms.ReadParameter(4, startParameter + 1);
                                data.SinParameter = Comms.ReadResponseDouble;
                                Comms.ReadParameter(4, startParameter + 2);
                                data.CosParameter = Comms.ReadResponseDouble;
                                found = true;
                            }
                        }
                        if (found==false)
                        {
                            data.SinParameter = 0.0;
                            data.CosParameter = 0.0;
                        }
                        // Move to next harmonic
                        harmonic++;
                        // Wraps to MinHarmonic after MaxHarmonic: with Min 2 and Max 4 the order
                        // is 2, 3, 4, 2. If Min exceeds Max, every step resets to Min.
                        if (harmonic < MinHarmonic || harmonic > MaxHarmonic)
                            harmonic = MinHarmonic;
                        data.NextHarmonic = harmonic;
                        NewData.Report(data);
                        state = State.StartHarmonicTest;
                        break;
                }
                
            }
            // turn off harmonic test
            Comms.WriteParameter(97, 32, 0, 0);
            return "Test stopped by user";
        }
        /// <summary>
        /// Run connects in CheckDrive but never disconnects, so this is the only place in this
        /// class that closes the connection.
        /// </summary>
        public void DisconnectComms(DriveAccess Comms)
        {
            Comms.DisconnectFromDrive();
        }
    }
}
