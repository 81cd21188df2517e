namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels
{
    using Options;
    using Strings;

    /// <summary>
    /// Defines a view-model for the motor parameter set question.
    /// </summary>
    internal class MotorParameterSetQuestionViewModel : MultipleChoiceQuestionViewModelBase<MotorParameterSetType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorParameterSetQuestionViewModel"/> class.
        /// </summary>
        public MotorParameterSetQuestionViewModel()
        {
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            // The title and question text come from the ConfigPageQuestions strings, not from
            // literals here.
            get { return ConfigPageQuestions.MotorParameterSetTitle; }
        }

        /// <summary>
        /// Gets the subtitle.
        /// </summary>
        /// <value>
        /// The subtitle.
        /// </value>
        public override string Subtitle
        {
            // This question has no subtitle. An empty string is returned, never null, so bindings
            // always receive a string.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the question.
        /// </summary>
        /// <value>
        /// The question.
        /// </value>
        public override string Question
        {
            get { return ConfigPageQuestions.MotorParameterSetQuestion; }
        }
    }
}
