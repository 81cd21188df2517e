/*
 * Maps each PowerNodeType to a fixed list of parameter number and name pairs, and turns that list
 * into a two-column DataTable. GetPowerNodeParameterData is the only entry point. It picks one of
 * four static tables by node type, copies the rows in table order, and returns a new DataTable on
 * every call, so each PowerNode gets its own table. The None type, and any value the switch does
 * not match, gives a table with its columns but no rows.
 */
using System.Data;

namespace FenveZa.TorsaRex.PowerSystemDiagTool
{
    /// <summary>
    /// Power system node parameter data
    /// </summary>
    class PowerNodeParameters
    {
        /// <summary>
        /// Rows for ParallelInterface nodes. Column 0 holds the parameter number as text and column
        /// 1 holds its display name. Numbers rise in order with gaps, for example 0, 16, 18, 19.
        /// The declared size of 33 must equal the initializer's row count or the code will not
        /// compile, so adding a row also means raising that size.
        /// </summary>
        private static readonly string[,] ParallelInterfaceParameters = new string[33, 2]
            {
                { "0", "Parallel Interface Node Number" },
                { "16", "Parallel System Power Boards ID" },
                { "18", "Parallel System Status" },
                { "19", "Parallel System Rectifiers Merged Status" },
                { "22", "Parallel Maximum Percentage of Trip" },
                { "23", "Number of Rectifiers in a Power Stage" },
                { "25", "Parallel System Highest Power Board Temperatures - U Phase IGBT" },
                { "26", "Parallel System Highest Power Board Temperatures - V Phase IGBT" },
                { "27", "Parallel System Highest Power Board Temperatures - W Phase IGBT" },
                { "28", "Parallel System Highest Power Board Temperatures - Rectifier Board" },
                { "29", "Parallel System Highest Power Board Temperatures - Power Board" },
                { "39", "Inverter Hottest Junction Temperature" },
                { "40", "Power System Comms Errors" },
                { "44", "Power Module in Trip State" },
                { "45", "Parallel Interface Board Firmware version" },
                { "46", "Number of Parallel Modules Detected" },
                { "47", "Parallel Interface Board Operation Mode" },
                { "48", "Comms Status Data Byte" },
                { "49", "Comms Control Data Byte" },
                { "57", "Current Magnitude" },
                { "58", "Percentage of DC Link Thermal Trip Level" },
                { "59", "Percentage of Braking IGBT Thermal Trip Level" },
                { "60", "Percentage of Power Board ELV Trip Level" },
                { "61", "Percentage of Parallel Board ELV Trip Level" },
                { "62", "Analogue MUX input select" },
                { "63", "Parallel System Vdc Feedback" },
                { "64", "Shift Register Status Bits" },
                { "68", "Switching Frequency" },
                { "74", "Control pod control code tables version MS bytes" },
                { "75", "Control pod control code tables version LS bytes" },
                { "76", "Control pod power code tables version MS bytes" },
                { "77", "Control pod power code tables version LS bytes" },
                { "78", "Final Current Balance Kp Gain" }
            }
            ;

        /// <summary>
        /// Rows for PowerBoard nodes. Numbers here reach three digits (100 to 106), and the column
        /// is text, so a sort on it compares characters and places "100" ahead of "16". The
        /// declared 39 rows must match the initializer.
        /// </summary>
        private static readonly string[,] PowerModuleParameters = new string[39, 2]
                 {
                { "0", "Power Module Node Number" },
                { "1", "Rectifier Under-voltage Level" },
                { "2", "Rectifier Charge Rate" },
                { "3", "Fan Speed Control" },
                { "4", "SMPS Trim Active" },
                { "5", "User Sub Node and Thermistor for Thermistor Selection" },
                { "6", "Power System Read Target" },
                { "7", "Power System Read Parameter Number" },
                { "16", "Power Board ID" },
                { "17", "Power Board Firmware Version" },
                { "18", "Status Power Node" },
                { "19", "Status Sub Node" },
                { "20", "Vdc" },
                { "21", "High Vdc" },
                { "22", "Maximum Percentage of Trip" },
                { "23", "Number of External Rectifiers" },
                { "24", "Type of First Rectifier" },
                { "25", "Power Board Thermistor 0" },
                { "26", "Power Board Thermistor 1" },
                { "27", "Power Board Thermistor 2" },
                { "28", "Power Board Thermistor 3" },
                { "29", "Power Board Thermistor 4" },
                { "30", "Power Board Thermistor 5" },
                { "31", "Power Board Thermistor 6" },
                { "32", "Power Board Thermistor 7" },
                { "33", "Power Board Thermistor 8" },
                { "34", "Power Board Thermistor 9" },
                { "35", "Power Board Thermistor 10" },
                { "36", "Power Board Thermistor 11" },
                { "37", "Power Board Thermistor 12" },
                { "38", "Selected Rectifier Thermistor Temperature" },
                { "41", "Power Board Code Table Version MS Bytes" },
                { "42", "Power Board Code Table Version LS Bytes" },
                { "100", "Rectifier Firmware Version" },
                { "102", "Max Idc" },
                { "103", "Mean Idc" },
                { "104", "Power System Read Targets Available 1" },
                { "105", "Power System Read Targets Available 2" },
                { "106", "Power System Parameter Value" }
            };

        /// <summary>
        /// Rows for RectifierAuxiliary nodes, with the same two-column layout and size rule (11
        /// rows).
        /// </summary>
        private static readonly string[,] RectifierAuxilaryParameters = new string[11, 2]
        {
            { "0", "Rectifier Auxiliary Board Node Number" },
            { "3", "Fan Speed Control" },
            { "16", "Rectifier Auxiliary Board ID" },
            { "17", "Rectifier Auxiliary Board Firmware Version" },
            { "18", "Maximum Percentage of Trip" },
            { "20", "Thermistor Temperature 1" },
            { "21", "Thermistor Temperature 2" },
            { "22", "Thermistor Temperature 3" },
            { "23", "Thermistor Temperature 4" },
            { "24", "Thermistor Temperature 5" },
            { "25", "Thermistor Temperature 6" }
        };

        /// <summary>
        /// Rows for Rectifier nodes, with the same two-column layout and size rule (9 rows).
        /// </summary>
        private static readonly string[,] RectifierParameters = new string[9, 2]
        {
            { "0", "Rectifier Board Node Number" },
            { "1", "Rectifier UU Level" },
            { "2", "Charge Rate" },
            { "3", "Rectifier Board ID" },
            { "17", "Rectifier Board Firmware Version" },
            { "18", "Maximum Percentage of Trip" },
            { "20", "Thermistor Temperature 1" },
            { "21", "Thermistor Temperature 2" },
            { "22", "Thermistor Temperature 3" }
        };

        /// <summary>
        /// Get power node parameter data
        /// </summary>
        /// <param name="typeOfPowerNode"></param>
        /// <returns></returns>
        public static DataTable GetPowerNodeParameterData(PowerNodeType typeOfPowerNode)
        {
            // A fresh table is made on each call, so edits made through one node's table stay with
            // that node.
            var powerNodeParameterData = new DataTable();
            // Both columns are string, which matches the array contents; rows keep the order they
            // have in the chosen array.
            powerNodeParameterData.Columns.Add("ParameterNumber", typeof(string));
            powerNodeParameterData.Columns.Add("ParameterName", typeof(string));


            // This is the empty default: GetLength(0) of a 0 by 0 array is 0, so when no case
            // assigns a table the loop below adds nothing.
            string[,] parameterList = new string[0, 0];

            switch (typeOfPowerNode)
            {
                case PowerNodeType.ParallelInterface:
                    parameterList = ParallelInterfaceParameters;
                    break;

                case PowerNodeType.PowerBoard:
                    // PowerBoard nodes read the array named PowerModuleParameters.
                    parameterList = PowerModuleParameters;
                    break;

                case PowerNodeType.RectifierAuxiliary:
                    parameterList = RectifierAuxilaryParameters;
                    break;

                case PowerNodeType.Rectifier:
                    parameterList = RectifierParameters;
                    break;

                // None keeps the empty default, and so does any enum value not listed, since the
                // switch has no default case.
                case PowerNodeType.None:
                    break;
            }

            // GetLength(0) is the row count; for the rectifier table it is 9, giving nine rows
            // numbered 0, 1, 2, 3, 17, 18, 20, 21, 22.
            for (int i = 0; i < parameterList.GetLength(0); i++)
            {
                // Array column 0 goes to ParameterNumber and column 1 goes to ParameterName,
                // matching the order in which the columns were added.
                powerNodeParameterData.Rows.Add(new object[] { parameterList[i, 0], parameterList[i, 1] });
            }

            // Nothing here keeps a reference to the returned table, so the caller holds the only
            // one.
            return powerNodeParameterData;
        }
    }
}
