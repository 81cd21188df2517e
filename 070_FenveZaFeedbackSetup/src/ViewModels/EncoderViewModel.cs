/*
 * Wraps an encoder feedback entity for display. It derives its type description and comma-joined
 * codes, and caches a one-line ToString of manufacturer/model, type and bracketed codes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using FenveZa.Mechanical;
using FenveZa.Common.Extensions;
using FenveZa.Mechanical.Feedback;
using FenveZa.DeviceSelectionControls.ViewModels;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public class EncoderViewModel : EntityViewModel
    {
        private string _string;

        public EncoderViewModel(IMotorFeedback feedback, ICommand addCommand = null, ICommand removeCommand = null)
            : base(feedback, addCommand, removeCommand)
        {
        }

        public string EncoderType => Encoder?.EncoderType.GetDescription() ?? String.Empty;

        /// <summary>
        /// Empty when there is no encoder or no codes. Otherwise the codes are joined with ", ",
        /// which is the form FeedbackSelectionViewModel.SplitCodes splits back apart.
        /// </summary>
        public string Codes => Encoder?.Codes == null ? String.Empty : String.Join(", ", Encoder.Codes);

        public IEncoderMotorFeedback Encoder => Get<IEncoderMotorFeedback>("Entity");

        public override string ToString()
        {
            // Built on the first call only, for example "ManufacturerAndModel TypeDescription [A1,
            // B2]". Later changes to the entity do not show in the returned text.
            _string = _string ?? string.Join(" ",
                              ManufacturerAndModel,
                              EncoderType,
                              "[" + Codes + "]");
            return _string;
        }

        public bool IsPreferred { get; set; }
    }
}
