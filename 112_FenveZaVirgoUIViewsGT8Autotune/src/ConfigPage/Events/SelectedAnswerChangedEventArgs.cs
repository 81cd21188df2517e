using System;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Events
{
    /// <summary>
    /// Event args when the SelectedAnswer property changes
    /// </summary>
    /// <typeparam name="TEnum">enum type that represents the possible answers</typeparam>
    internal class SelectedAnswerChangedEventArgs<TEnum> : EventArgs where TEnum : struct, IConvertible
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedAnswerChangedEventArgs{TEnum}" /> class
        /// </summary>
        /// <param name="newSelectedAnswer">The new selected answer.</param>
        public SelectedAnswerChangedEventArgs(TEnum newSelectedAnswer)
        {
            // Only the new answer is carried. Handlers that need the previous answer must keep it
            // themselves.
            NewSelectedAnswer = newSelectedAnswer;
        }

        /// <summary>
        /// Gets the new selected answer
        /// </summary>
        public TEnum NewSelectedAnswer { get; private set; }
    }
}
