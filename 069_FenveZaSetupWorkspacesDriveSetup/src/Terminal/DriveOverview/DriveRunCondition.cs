/*
 * Represents one bit of the sequencer state machine inputs word as a run condition, decided once
 * at construction from the word passed in. Each bit has its own caption and expected value; a bit
 * matching its expected value counts as met.
 */
using System.Windows;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using Brush = System.Windows.Media.Brush;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal.DriveOverview
{
    /// <summary>
    /// Drive run condition
    /// </summary>
    public sealed class DriveRunCondition : ConditionBase<bool>
    {
        /// <summary>
        /// Bit number
        /// </summary>
        public int Bit { get; }

        /// <summary>
        /// Constructor from a finals run bit
        /// </summary>
        /// <param name="bit">bit</param>
        /// <param name="value">value</param>
        public DriveRunCondition(int bit, int value)
        {
            Bit = bit;
            // This needs a running WPF Application.
            ActiveBrush = Application.Current.TryFindResource("ToolWarningBrush") as Brush;

            // Bits 2 and 4 expect false explicitly; bit 5 leaves ExpectedValue at the bool
            // default, false.
            switch (Bit)
            {
                case 0:
                    Caption = SR.DriveRunCondition_FinalEnable;
                    ExpectedValue = true;
                    break;
                case 1:
                    Caption = SR.DriveRunCondition_FinalRun;
                    ExpectedValue = true;
                    ResolutionText = SR.DriveRunCondition_FinalRun_Resolution;
                    break;
                case 2:
                    Caption = SR.DriveRunCondition_UVActive;
                    ExpectedValue = false;
                    break;
                case 3:
                    Caption = SR.DriveRunCondition_ZeroSpeed;
                    break;
                case 4:
                    Caption = SR.DriveRunCondition_Tripped;
                    ExpectedValue = false;
                    break;
                case 5:
                    Caption = SR.DriveRunCondition_SupplyLoss;
                    break;
            }
            // Runs last because the Value setter compares against ExpectedValue and the override
            // reads Bit. For value 6, bit 0 (clear, expects true) and bit 2 (set, expects false)
            // come out unmet.
            SetValue(GetBit(value, bit));
        }

        protected override void SetConditionResult(bool value)
        {
            // Bit 3 is always reported met, whatever the bit holds, so the zero speed entry never
            // appears among unmet run conditions.
            if (Bit == 3)
                ConditionMet = true;
            else
                base.SetConditionResult(value);
        }
    }
}
