namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions
{
    using Options;

    /// <summary>
    /// Question to set the motor parameter set of a motor.
    /// </summary>
    internal class MotorParameterSetQuestion : MultipleChoiceQuestionBase<MotorParameterSetType>
    {
        #region properties

        /// <summary>
        /// Gets the unspecified answer of this question.
        /// </summary>
        internal override MotorParameterSetType UnspecifiedAnswer
        {
            // This member marks the question as not yet answered, so a visible question with this
            // answer is invalid.
            get
            {
                return MotorParameterSetType.Unspecified;
            }
        }

        #endregion
    }
}
