/*
 * Fills itself, on construction, with the terminal labels that apply to a device's product value
 * in the given mapping mode; the object is itself that list. Input and Output each have their own
 * table of product values. Any other mode, or a product value not in the table, leaves the list
 * empty. Labels joined by "/" name terminals that are used together, and labels keep the order in
 * which they are written.
 */
using FenveZa.Devices;
using FenveZa.Setup.Services.Devices;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    public class OutputModeParameterDefinition : List<string>
    {
        /// <summary>
        /// Used as a case label in both switches, beside the plain numeric product values.
        /// </summary>
        private const int _siio = 209;

        public OutputModeParameterDefinition(IDevice device, MappingMode outputMode)
        {
            this.Clear();

            // Input labels; the Output branch below uses the same product groups with different
            // labels.
            if (outputMode == MappingMode.Input)
            {
                switch (device.Classifier.Product.Value)
                {
                    case 1: //Base 801x
                    case 2: //Base 802x
                    case 5: //Base 805x
                    case 12: //M800x
                    case 13: //Guardian 805x
                    case 24: //M801x
                    case 25: //M802x
                        // Seven labels for this group; AddRange appends them in the written order.
                        this.AddRange(new List<string> { "T2", "T24", "T25", "T26", "T27", "T28", "T29" });
                        break;

                    case 3:
                    case 14: //M803x
                    case 26: //I803x
                        this.AddRange(new List<string> { "T7", "T8", "T9" });
                        break;

                    case 15: //I84xx Low
                    case 16: //I84xx Medium
                    case 17: //I84xx High
                    case 18: //I84xx VeryHigh
                        this.AddRange(new List<string> { "T11", "T13" });
                        break;

                    case 27: //Commander C200
                    case 28: //Commander C201
                    case 29: //Commander C202
                    case 31: //Commander
                    case 32: //Broadcast

                        this.AddRange(new List<string>() { "T2", "T22", "T23", "T24", "T25", "T26", "T27" });
                        break;

                    case _siio: //SI-IO
                        this.AddRange(new List<string> { "T2", "T3", "T4", "T5", "T7", "T8", "T9", "T11" });
                        break;
                }
            }
            else if (outputMode == MappingMode.Output)
            {
                // Product groups match the Input switch, so a product added there likely needs an
                // entry here too.
                switch (device.Classifier.Product.Value)
                {
                    case 1: //Base 801x
                    case 2: //Base 802x
                    case 5: //Base 805x
                    case 12: //M800x
                    case 13: //Guardian 805x
                    case 24: //M801x
                    case 25: //M802x
                        this.AddRange(new List<string> { "T22", "T24", "T25", "T26", "T41", "T41/T42" });
                        break;

                    case 3:
                    case 14: //M803x
                    case 26: //I803x
                        this.AddRange(new List<string> { "T2", "T4", "T5", "T41", "T41/T42" });
                        break;

                    case 15: //I84xx Low
                    case 16: //I84xx Medium
                    case 17: //I84xx High
                    case 18: //I84xx VeryHigh
                        this.AddRange(new List<string> { "T12", "T14", "T16" });
                        break;

                    case 27: //Commander C200
                    case 28: //Commander C201
                    case 29: //Commander C202
                    case 31: //Commander
                    case 32: //Broadcast

                        // Combined labels such as "T41/T42/T44" are single entries, not split.
                        this.AddRange(new List<string>() { "T3", "T22", "T23", "T24", "T41", "T41/T42/T44", "T71", "T71/T72/T74" });
                        break;

                    case _siio: //SI-IO

                        // Mixes single labels with combined pairs as separate entries in the list.
                        this.AddRange(new List<string>() { "T2", "T3", "T4", "T5", "T21", "T21/T22", "T23", "T23/T22" });
                        break;
                }
            }
        }
    }
}
