using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.FeedbackSetup.Models
{
    /// <summary>
    /// Configuration of the encoder on one position interface (slot and interface number).
    /// </summary>
    public interface IEncoderConfigurationModel : IParametersModel
    {
        EncoderType EncoderType { get; set; }

        int InterfaceNumber { get; }

        bool IsLinear { get; set; }

        bool IsSiEncoder { get; }

        int SlotNumber { get; }

        void UndoChangesToParameters();
    }
}
