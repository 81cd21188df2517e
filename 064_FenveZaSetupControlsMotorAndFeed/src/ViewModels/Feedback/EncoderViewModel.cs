using System.Windows.Input;
using FenveZa.Common.Extensions;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels.Feedback
{
    /// <summary>
    /// Provides a view model to an encoder view.
    /// </summary>
    public class EncoderViewModel : EntityViewModel
    {
        private string _string;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderViewModel"/> class.
        /// </summary>
        /// <param name="feedback"> The feedback that backs this viewmodel. </param>
        /// <param name="addCommand"> Optional command used to indicate that an entity is being added. </param>
        /// <param name="removeCommand"> Optional command used to indicate that an entity is being removed. </param>
        public EncoderViewModel(IMotorFeedback feedback, ICommand addCommand = null, ICommand removeCommand = null)
            : base(feedback, addCommand, removeCommand)
        {
        }

        /// <summary>
        /// Gets a type of the encoder.
        /// </summary>
        public string EncoderType => Encoder?.EncoderType.GetDescription() ?? string.Empty;

        /// <summary>
        /// Gets a type of the codes.
        /// </summary>
        public string Codes => Encoder?.Codes == null ? string.Empty : string.Join(", ", Encoder.Codes);

        /// <summary>
        /// Gets the encoder.
        /// </summary>
        public IEncoderMotorFeedback Encoder => Entity as IEncoderMotorFeedback;

        /// <summary>
        /// Returns a string representation of the current object.
        /// </summary>
        public override string ToString()
        {
            // The text is built once and cached; codes are shown in brackets, and an encoder with
            // no codes shows "[]".
            return _string ?? (_string = string.Join(" ", new[] { ManufacturerAndModel, EncoderType, $"[{Codes}]" }));
        }

        /// <summary>
        /// Gets or sets a value indicating whether this encoder feedback is preferred by the motor.
        /// </summary>
        public bool IsPreferred { get; set; }
    }
}
