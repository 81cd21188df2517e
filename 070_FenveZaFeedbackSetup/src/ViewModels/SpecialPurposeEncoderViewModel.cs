/*
 * Represents an encoder choice that stands for a special purpose rather than a physical device,
 * such as sensorless control or a custom setup. Its model text is the same as its display label.
 */
using FenveZa.DeviceSelectionControls.ViewModels;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public class SpecialPurposeEncoderViewModel : EncoderViewModel, FenveZa.DeviceSelectionControls.ViewModels.ISpecialPurposeSelectionViewModel
    {
        public override string Model 
        { 
            get
            {
                // Model changes together with the label chosen by Purpose in ToString below.
                return ToString(); 
            } 
        }

        public SpecialPurpose Purpose { get; }

        public SpecialPurposeEncoderViewModel(SpecialPurpose purpose)
            : base(null, null, null)
        {
            // Every special-purpose entry is marked compatible, whatever its purpose.
            Compatible = true;
            Purpose = purpose;
        }

        public override string ToString()
        {
            switch (Purpose)
            {
                case SpecialPurpose.SensorlessControl:
                    return "None (Sensorless)";
                case SpecialPurpose.Custom:
                    return "Custom";
                // This covers any Purpose value without its own label above.
                default:
                    return "Unknown purpose";
            }
        }
    }
}
