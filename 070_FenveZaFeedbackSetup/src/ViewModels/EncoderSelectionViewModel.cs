/*
 * Builds the encoder choices from the motor database, filtered by an optional caller-supplied
 * compatibility predicate and always headed by one shared Custom entry. Selection can be set
 * directly from an encoder or by matching a code or unique identifier against a freshly built
 * list, and is read back as the selected item's encoder. A new list is built on each
 * AllEntityViewModels call, so predicate or database changes apply on the next call.
 */
namespace FenveZa.FeedbackSetup.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.DeviceSelectionControls.ViewModels;
    using FenveZa.Mechanical.Feedback;

    /// <summary>
    /// View model for selecting an encoder feedback device.
    /// </summary>
    public class EncoderSelectionViewModel : MotorDatabaseSelectionViewModel<EncoderViewModel>
    {
        /// <summary>
        /// Static, so every selector shares one Custom instance.
        /// </summary>
        public static CustomSelectionItemViewModel CustomSelection { get; } = new CustomSelectionItemViewModel();

        /// <summary>
        /// Gets or sets the compatiblity evaluator.
        /// </summary>
        public Func<IEncoderMotorFeedback, bool> CompatibilityEvaluator { get; set; }

        /// <summary>
        /// Gets or sets the selected feedback.
        /// </summary>
        /// <value>
        /// The selected feedback.
        /// </value>
        public IEncoderMotorFeedback SelectedFeedback
        {
            get
            {
                // Null when nothing is selected.
                return this.SelectedItem?.Encoder;
            }

            set
            {
                // Wraps the value in a new view model instead of looking up an existing list
                // entry.
                this.SelectedItem = new EncoderViewModel(value, this.AddEntityCommand, this.RemoveEntityCommand);
            }
        }

        /// <summary>
        /// Sets the selected feedback by code.
        /// </summary>
        /// <param name="code">The code.</param>
        public void SetSelectedFeedbackByCode(string code)
        {
            var feedback = this.AllEntityViewModels().FirstOrDefault(f =>
            {
                var m = f.Encoder;
                // Matches when the encoder's codes contain the argument or its unique identifier
                // equals it; an item with no encoder or no codes can only match through the
                // identifier.
                return (m?.Codes?.Contains(code) == true) || m?.UniqueIdentifier == code;
            });

            // Null when nothing matches, which clears the selection.
            this.SelectedItem = feedback;
        }

        protected override IEnumerable<EncoderViewModel> AllEntityViewModels()
        {
            var result = new List<EncoderViewModel>() { CustomSelection };

            if (this.DatabaseEntries != null)
            {
                var feedback = from f in this.DatabaseEntries.AllFeedback.Cast<IEncoderMotorFeedback>()
                               where FeedbackIsCompatible(f)
                               select new EncoderViewModel(f, this.AddEntityCommand, this.RemoveEntityCommand)
                               {
                                   // Always true here, because the where clause has already
                                   // dropped incompatible entries.
                                   Compatible = FeedbackIsCompatible(f)
                               };

                result.AddRange(feedback);
            }

            return result;
        }

        private bool FeedbackIsCompatible(IEncoderMotorFeedback feedback)
        {
            if (feedback == null)
            {
                return false;
            }

            // With no evaluator set, every non-null encoder counts as compatible.
            return CompatibilityEvaluator?.Invoke(feedback) ?? true;
        }
    }
}
