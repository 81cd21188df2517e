/*
 * Turns one bit of the drive's enable conditions word into a displayable condition: the bit number
 * picks a caption and, for most bits, a resolution text. Only bit 4 also gets a command, which
 * opens the motor tool on the owning drive so the user can act on the condition.
 */
using System.Windows;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor;
using Brush = System.Windows.Media.Brush;
using ICommand = System.Windows.Input.ICommand;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal.DriveOverview
{
    /// <summary>
    /// True if the drive is enabled, false otherwise
    /// </summary>
    public sealed class DriveEnableCondition : ConditionBase<bool>
    {
        /// <summary>
        /// Kept so the resolution command can reach the drive's tool list after construction.
        /// </summary>
        private IWorkspaceDrive WorkspaceDrive { get; }

        /// <summary>
        /// Bit number
        /// </summary>
        public int Bit { get; }

        /// <summary>
        /// Creates a new DriveEnableCondition instance with the provided Bit from EnableConditions word
        /// </summary>
        public DriveEnableCondition(int bit, IWorkspaceDrive drive)
        {
            WorkspaceDrive = drive;
            Bit = bit;
            // Bits outside 0 to 12 match no case and leave Caption, ResolutionText and
            // ResolutionCommand null. The constructor sets neither Value nor ExpectedValue, so
            // ConditionMet keeps its initial false.
            switch (Bit)
            {
                case 0:
                    Caption = SR.DriveEnableConditionNoStoSignal_Caption;
                    ResolutionText = SR.DriveEnableConditionNoStoSignal_Resolution;
                    break;

                case 1:
                    Caption = SR.DriveEnableConditionOff_Caption;
                    ResolutionText = SR.DriveEnableConditionOff_Resolution;
                    break;

                case 2:
                    Caption = SR.DriveEnableConditionAutotune_Caption;
                    ResolutionText = SR.DriveEnableConditionAutotune_Resolution;
                    break;

                case 3:
                    Caption = SR.DriveEnableConditionFireMode_Caption;
                    ResolutionText = SR.DriveEnableConditionFireMode_Resolution;
                    break;

                case 4:
                    Caption = SR.DriveEnableConditionPosFeedback_Caption;
                    // The only bit with a command; it binds to OnOpenMotorTool, which relies on
                    // WorkspaceDrive being assigned above.
                    ResolutionCommand = new DelegateCommand(OnOpenMotorTool);
                    ResolutionText = SR.DriveEnableConditionPosFeedback_Resolution;
                    break;

                // Bits 5, 11 and 12 set a caption only, with no resolution text.
                case 5:
                    Caption = SR.DriveEnableConditionThermalModel_Caption;
                    break;

                case 6:
                    Caption = SR.DriveEnableConditionOptionRun_Caption;
                    ResolutionText = SR.DriveEnableConditionOptionRun_Resolution;
                    break;

                case 7:
                    // Bits 7 to 10 share one format caption, filled with 1 to 4 (bit 9 gives 3),
                    // and reuse the option run resolution text of bit 6.
                    Caption = string.Format(SR.DriveEnableConditionOptForcedDisable_Caption, 1);
                    ResolutionText = SR.DriveEnableConditionOptionRun_Resolution;
                    break;

                case 8:
                    Caption = string.Format(SR.DriveEnableConditionOptForcedDisable_Caption, 2);
                    ResolutionText = SR.DriveEnableConditionOptionRun_Resolution;
                    break;

                case 9:
                    Caption = string.Format(SR.DriveEnableConditionOptForcedDisable_Caption, 3);
                    ResolutionText = SR.DriveEnableConditionOptionRun_Resolution;
                    break;

                case 10:
                    Caption = string.Format(SR.DriveEnableConditionOptForcedDisable_Caption, 4);
                    ResolutionText = SR.DriveEnableConditionOptionRun_Resolution;
                    break;

                case 11:
                    Caption = SR.DriveEnableConditionStandbyMode_Caption;
                    break;

                case 12:
                    Caption = SR.DriveEnableConditionInputRectifier_Caption;
                    break;
            }
        }

        /// <summary>
        /// Looks up the motor tool by its factory Guid among the drive's tools and opens it; when
        /// the drive has no such tool nothing happens.
        /// </summary>
        private void OnOpenMotorTool()
        {
            var toolInfo = WorkspaceDrive.Tools.FindTool(MotorToolFactory.MotorGuid);
            if (toolInfo != null)
                WorkspaceDrive.OpenTool(toolInfo);
        }
    }
}
