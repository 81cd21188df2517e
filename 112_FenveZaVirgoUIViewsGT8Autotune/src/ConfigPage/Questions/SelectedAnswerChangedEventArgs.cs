/*
 * Carries the newly chosen answer, typed by the question's enum, to handlers of an answer-change
 * event.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions
{
    using System;

    using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;

    /// <summary>
    /// The constraint admits enums but also other IConvertible structs such as int.
    /// </summary>
    internal class SelectedAnswerChangedEventArgs<TEnum> : EventArgs
        where TEnum : struct, IConvertible
    {
        public SelectedAnswerChangedEventArgs(TEnum newSelectedAnswer)
        {
            this.NewSelectedAnswer = newSelectedAnswer;
        }

        public TEnum NewSelectedAnswer { get; private set; }
    }
}
