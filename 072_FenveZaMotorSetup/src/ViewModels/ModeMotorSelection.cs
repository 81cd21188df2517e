using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.DeviceSelectionControls.ViewModels;

namespace FenveZa.MotorSetup.ViewModels
{
    /// <summary>A drive mode with the motor to run in it, as one choice of the mode change question.</summary>
    public class ModeMotorSelection
    {
        public DriveModes Mode { get; set; }

        public MotorViewModel MotorViewModel { get; set; }

        public string DescriptionText { get; set; }

        public override string ToString() => DescriptionText;
    }

    /// <summary>
    /// A question put to the user on the page (title, description and the choices); the page's view hands the choice
    /// picked back to the page's view model.
    /// </summary>
    public class UserChoiceDialog<T> : NotificationViewModel
    {
        public IEnumerable<T> Options
        {
            get => Get<IEnumerable<T>>();
            set => Set(value);
        }
    }

    /// <summary>
    /// Names of the view arguments the motor page reads (the keys 167's motor page passes): whether the mode change
    /// question is skipped, a motor type to select at start and whether that type is then fixed.
    /// </summary>
    public static class MotorViewArguments
    {
        public const string DisableModeSelection = "MotorSetup.Disable.ModeChangeDialog";

        public const string AutoSelectMotorType = "MotorSetup.AutoSelect.SelectedMotorType";

        public const string FixSelectMotorType = "MotorSetup.Fix.SelectedMotorType";
    }
}
