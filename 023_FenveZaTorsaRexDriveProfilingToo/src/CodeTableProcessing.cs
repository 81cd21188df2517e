using System;
using System.Text;
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    /// <summary>
    /// Reads a drive's code table: its name, its ratings and loss data, and its thermal impedance matrix,
    /// and loads them into the tool's models. The layout is chosen (the tree gives none), little-endian:
    /// bytes 0-3 "DPCT"; 4-35 the drive name (ASCII, NUL-padded); 36-37 the offset of the matrix table;
    /// the 16-bit parameters at the offsets their PU16/P16 values give; the matrix table is a 16-bit entry
    /// count, then 16-byte entries: set (0 junction-case, 1 case-ambient fan at maximum, 2 at minimum),
    /// row, column, flags (bit 0: extra filter), Rth (0.0001 K/W), weighting of the first time constant
    /// (0.001), first and second time constants (32 bits each, µs).
    /// </summary>
    public static class CodeTableProcessing
    {
        public enum STATUS
        {
            CODE_TABLE_PROCESSED,
            CODE_TABLE_DOES_NOT_EXIST,
            CODE_TABLE_CANNOT_BE_OPENED,
            CODE_TABLE_INVALID,
            CODE_TABLE_MATRIX_INVALID
        }

        /// <summary>Unsigned 16-bit parameters; each value is the parameter's byte offset. Units in the comments.</summary>
        public enum PU16
        {
            PU16_VDC_NOM = 0x40,                        // V, d.c. link voltage the switching losses are given at
            PU16_VDC_MAX = 0x42,                        // V
            PU16_KC = 0x44,                             // 0.01 A, drive rated current
            PU16_SW_RATIO_IGBT = 0x46,                  // 0.001, switching loss at VDC_NOM as a part of that at VDC_MAX
            PU16_SW_RATIO_DIODE = 0x48,                 // 0.001
            PU16_RJC_IGBT_SW = 0x4A,                    // embedded model only (raw)
            PU16_RJC_IGBT_COND = 0x4C,
            PU16_TC_IGBT = 0x4E,
            PU16_RJC_DIODE_SW = 0x50,
            PU16_RJC_DIODE_COND = 0x52,
            PU16_TC_DIODE = 0x54,
            PU16_VDC_TEST_RECT = 0x56,                  // 0.1 V, rectifier loss as a voltage drop
            PU16_VDC_TEST_BRAKE = 0x58,                 // 0.1 V, braking IGBT loss as a voltage drop
            PU16_TJMAX = 0x5A,                          // °C
            PU16_DELTA_TJ_SWITCH_DOWN = 0x5C,           // °C below TJMAX
            PU16_DELTA_TJ_SWITCH_UP = 0x5E,             // °C below TJMAX
            PU16_RATING_TEMPERATURE_ADJUSTMENT = 0x60,  // 0.1 °C
            PU16_MIN_SWITCHING_FREQ = 0x62,             // kHz
            PU16_MAX_SWITCHING_FREQ = 0x64,             // kHz
            PU16_MIN_PULSE_WIDTH = 0x66,                // ns
            PU16_DEAD_TIME_COMPENSATION = 0x68,         // ns
            PU16_FAN_MODELLING = 0x6A,                  // 0 or 1
            PU16_DC_LINK_CAPACITANCE = 0x6C,            // µF
            PU16_MAX_OUTPUT_FREQ = 0x6E,                // 0.1 Hz
            PU16_MAX_LOAD = 0x70,                       // %
            PU16_DEFAULT_MOTOR_FREQ = 0x72,             // Hz
            PU16_DEFAULT_MOTOR_VOLTAGE = 0x74,          // V
            PU16_DEFAULT_MOTOR_CURRENT = 0x76,          // 0.01 A
            PU16_DEFAULT_POWER_FACTOR = 0x78,           // 0.01
            PU16_DEFAULT_CURRENT_LIMIT = 0x7A,          // 0.1 %
            PU16_DEFAULT_SUPPLY_VOLTAGE = 0x7C,         // V
            PU16_DEFAULT_DC_LINK_THRESHOLD = 0x7E       // V, standard ramp voltage
        }

        /// <summary>
        /// Signed 16-bit loss polynomial coefficients (a·I² + b·I + c); each value is the byte offset.
        /// Switching (J a pulse): a 1e-10, b 1e-7, c 1e-6. Conduction (W): a 1e-5, b 1e-3, c 1e-2.
        /// </summary>
        public enum P16
        {
            P16_A_SW_IGBT = 0x80,
            P16_B_SW_IGBT = 0x82,
            P16_C_SW_IGBT = 0x84,
            P16_A_SW_DIODE = 0x86,
            P16_B_SW_DIODE = 0x88,
            P16_C_SW_DIODE = 0x8A,
            P16_A_COND_IGBT = 0x8C,
            P16_B_COND_IGBT = 0x8E,
            P16_C_COND_IGBT = 0x90,
            P16_A_COND_DIODE = 0x92,
            P16_B_COND_DIODE = 0x94,
            P16_C_COND_DIODE = 0x96
        }

        private const string Magic = "DPCT";
        private const int NameOffset = 4, NameLength = 32, MatrixOffsetOffset = 36, HeaderLength = 0x98, MatrixEntryLength = 16;
        private const int Nodes = (int)ThermalModel.NODE.TOTAL_MEASURED_NODES;

        public static int GetParameter(byte[] codeTable, PU16 parameter)
        {
            return BitConverter.ToUInt16(codeTable, (int)parameter);
        }

        public static int GetParameter(byte[] codeTable, P16 parameter)
        {
            return BitConverter.ToInt16(codeTable, (int)parameter);
        }

        public static int GetMatrixOffset(byte[] codeTable)
        {
            return BitConverter.ToUInt16(codeTable, MatrixOffsetOffset);
        }

        /// <summary>The drive's name, or null when the bytes are not a code table.</summary>
        public static string GetDriveName(byte[] codeTable)
        {
            if (codeTable == null || codeTable.Length < HeaderLength || Encoding.ASCII.GetString(codeTable, 0, Magic.Length) != Magic)
            {
                return null;
            }
            string name = Encoding.ASCII.GetString(codeTable, NameOffset, NameLength).TrimEnd('\0').Trim();
            return name.Length == 0 ? null : name;
        }

        public static STATUS ProcessCodeTable(byte[] codeTable, ThermalData thermalData, ThermalMonitoring monitoring, DCLink dcLink, Inverter inverter, DataFromUI dataFromUI)
        {
            if (codeTable == null)
            {
                return STATUS.CODE_TABLE_CANNOT_BE_OPENED;
            }
            if (GetDriveName(codeTable) == null || GetParameter(codeTable, PU16.PU16_KC) == 0
                || GetParameter(codeTable, PU16.PU16_VDC_MAX) <= GetParameter(codeTable, PU16.PU16_VDC_NOM))
            {
                return STATUS.CODE_TABLE_INVALID;
            }

            // The matrices are built whole before anything is changed, so a bad table leaves the models as they were.
            var zjc = NewMatrices(Nodes, Nodes, 1);
            var zca = NewMatrices(Nodes, (int)ThermalModel.NODE.TOTAL_CONTRIBUTING_NODES, 2);
            int at = GetMatrixOffset(codeTable);
            if (at < HeaderLength || at + 2 > codeTable.Length)
            {
                return STATUS.CODE_TABLE_MATRIX_INVALID;
            }
            int entries = BitConverter.ToUInt16(codeTable, at);
            at += 2;
            if (at + (entries * MatrixEntryLength) > codeTable.Length)
            {
                return STATUS.CODE_TABLE_MATRIX_INVALID;
            }
            for (int e = 0; e < entries; e++, at += MatrixEntryLength)
            {
                int set = codeTable[at], row = codeTable[at + 1], column = codeTable[at + 2];
                Matrix[,,] target = set == 0 ? zjc : zca;
                int dataSet = set == 0 ? 0 : set - 1;
                if (set > 2 || row >= target.GetLength(0) || column >= target.GetLength(1))
                {
                    return STATUS.CODE_TABLE_MATRIX_INVALID;
                }
                target[row, column, dataSet] = new Matrix(BitConverter.ToUInt16(codeTable, at + 4) * 1e-4, BitConverter.ToUInt32(codeTable, at + 8) * 1e-6,
                    BitConverter.ToUInt32(codeTable, at + 12) * 1e-6, BitConverter.ToUInt16(codeTable, at + 6) * 1e-3, (codeTable[at + 3] & 1) != 0);
            }

            thermalData.Zjc = zjc;
            thermalData.Zca = zca;
            thermalData.VdcNom = GetParameter(codeTable, PU16.PU16_VDC_NOM);
            thermalData.VdcMax = GetParameter(codeTable, PU16.PU16_VDC_MAX);
            thermalData.Kc = GetParameter(codeTable, PU16.PU16_KC) * 0.01;
            thermalData.SwLossRatio_I = GetParameter(codeTable, PU16.PU16_SW_RATIO_IGBT) * 0.001;
            thermalData.SwLossRatio_D = GetParameter(codeTable, PU16.PU16_SW_RATIO_DIODE) * 0.001;
            thermalData.SwLoss_I = Polynomial(codeTable, P16.P16_A_SW_IGBT, 1e-10, 1e-7, 1e-6);
            thermalData.SwLoss_D = Polynomial(codeTable, P16.P16_A_SW_DIODE, 1e-10, 1e-7, 1e-6);
            thermalData.CondLoss_I = Polynomial(codeTable, P16.P16_A_COND_IGBT, 1e-5, 1e-3, 1e-2);
            thermalData.CondLoss_D = Polynomial(codeTable, P16.P16_A_COND_DIODE, 1e-5, 1e-3, 1e-2);
            thermalData.VdcTestRect = GetParameter(codeTable, PU16.PU16_VDC_TEST_RECT) * 0.1;
            thermalData.VdcTestBrake = GetParameter(codeTable, PU16.PU16_VDC_TEST_BRAKE) * 0.1;
            thermalData.FixedTemperatureAdjustment = GetParameter(codeTable, PU16.PU16_RATING_TEMPERATURE_ADJUSTMENT) * 0.1;
            thermalData.FanModellingRequired = GetParameter(codeTable, PU16.PU16_FAN_MODELLING) != 0;

            monitoring.TjMax = GetParameter(codeTable, PU16.PU16_TJMAX);
            monitoring.DeltaTjSwitchDown = GetParameter(codeTable, PU16.PU16_DELTA_TJ_SWITCH_DOWN);
            monitoring.DeltaTjSwitchUp = GetParameter(codeTable, PU16.PU16_DELTA_TJ_SWITCH_UP);

            dcLink.Capacitance = GetParameter(codeTable, PU16.PU16_DC_LINK_CAPACITANCE) * 1e-6;

            inverter.MinimumPulseWidth = GetParameter(codeTable, PU16.PU16_MIN_PULSE_WIDTH) * 1e-9;
            inverter.MaximumDeadTimeCompensation = GetParameter(codeTable, PU16.PU16_DEAD_TIME_COMPENSATION) * 1e-9;

            dataFromUI.MinimumSwitchingFreq = GetParameter(codeTable, PU16.PU16_MIN_SWITCHING_FREQ);
            dataFromUI.MaximumSwitchingFreq = GetParameter(codeTable, PU16.PU16_MAX_SWITCHING_FREQ);
            double maxFrequency = GetParameter(codeTable, PU16.PU16_MAX_OUTPUT_FREQ) * 0.1;
            double maxLoad = GetParameter(codeTable, PU16.PU16_MAX_LOAD);
            SetRange(dataFromUI.ProfileInitialFreq, -maxFrequency, maxFrequency);
            SetRange(dataFromUI.ProfileInitialLoad, -maxLoad, maxLoad);
            SetRange(dataFromUI.ContinuousLoad, -maxLoad, maxLoad);
            SetRange(dataFromUI.MotorRatedFrequency, 0, maxFrequency);
            SetRange(dataFromUI.DCLinkUpperThreshold, 0, thermalData.VdcMax);
            dataFromUI.MotorRatedFrequency.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_MOTOR_FREQ);
            dataFromUI.MotorRatedVoltage.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_MOTOR_VOLTAGE);
            dataFromUI.MotorRatedCurrent.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_MOTOR_CURRENT) * 0.01;
            dataFromUI.MotorRatedPowerFactor.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_POWER_FACTOR) * 0.01;
            dataFromUI.DriveCurrentLimit.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_CURRENT_LIMIT) * 0.1;
            dataFromUI.SupplyVoltage.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_SUPPLY_VOLTAGE);
            dataFromUI.DCLinkUpperThreshold.Default = GetParameter(codeTable, PU16.PU16_DEFAULT_DC_LINK_THRESHOLD);
            return STATUS.CODE_TABLE_PROCESSED;
        }

        private static double[] Polynomial(byte[] codeTable, P16 a, double scaleA, double scaleB, double scaleC)
        {
            return new[]
            {
                GetParameter(codeTable, a) * scaleA,
                GetParameter(codeTable, a + 2) * scaleB,
                GetParameter(codeTable, a + 4) * scaleC
            };
        }

        private static void SetRange(TextboxParam param, double minimum, double maximum)
        {
            param.Minimum = minimum;
            param.Maximum = maximum;
        }

        /// <summary>Every element a zero impedance until the table gives it one (the thermal model steps every element).</summary>
        private static Matrix[,,] NewMatrices(int rows, int columns, int dataSets)
        {
            var matrices = new Matrix[rows, columns, dataSets];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    for (int d = 0; d < dataSets; d++)
                        matrices[r, c, d] = new Matrix(0, 0, 0, 0, false);
            return matrices;
        }
    }
}
