namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    using FenveZa.Common.Utils.MVVM.ViewModels;
    using DriveViewCommon.Enums;

    /// <summary>
    /// A view model for a questions that has multiple answers to choose from.
    /// </summary>
    /// <typeparam name="TEnum">An enum type with the possible answers.</typeparam>
    internal abstract class MultipleChoiceQuestionBase<TEnum> : ViewModelBase
        where TEnum : struct, IConvertible, IComparable
    {
        #region fields

        /// <summary>
        /// Starts as the default value of the enum, which is the member with value zero.
        /// </summary>
        private TEnum _selectedAnswer;
        private bool _isVisible;
        private EnumMemberCollection<TEnum> _possibleAnswers;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleChoiceQuestionBase&lt;TEnum&gt;"/> class.
        /// </summary>
        protected MultipleChoiceQuestionBase()
        {
            // The answer type is checked before the answer list is built from it, so a type that
            // fails the check never reaches the factory.
            EnumTypeManager.ValidateEnumType<TEnum>();

            // The list is filled once here; it is not rebuilt later, so the set of answers is
            // fixed for the lifetime of the question.
            this.PopulatePossibleAnswers();
        }

        #endregion

        #region events

        /// <summary>
        /// Event raised to notify that the selected answer has changed.
        /// </summary>
        public event EventHandler<SelectedAnswerChangedEventArgs<TEnum>> SelectedAnswerChanged;

        #endregion

        #region properties

        /// <summary>
        /// Gets the possible answers.
        /// </summary>
        public EnumMemberCollection<TEnum> PossibleAnswers
        {
            get
            {
                return this._possibleAnswers;
            }

            private set
            {
                // Two null lists count as equal, so no change notification is raised.
                if (this._possibleAnswers == null && value == null)
                {
                    return;
                }

                // A change is raised when exactly one side is null or the members differ in order
                // or content; an equal sequence keeps the old instance.
                if (this._possibleAnswers == null || value == null ||
                    !this._possibleAnswers.SequenceEqual(value))
                {
                    this._possibleAnswers = value;
                    this.RaisePropertyChanged(() => this.PossibleAnswers);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Updates the possible answers.
        /// </summary>
        private void PopulatePossibleAnswers()
        {
            var factory = new EnumMemberFactory<TEnum>();
            this.PossibleAnswers = factory.CreateEnumMembers();
        }

        /// <summary>
        /// Raises the <see cref="SelectedAnswerChanged"/> event.
        /// </summary>
        /// <param name="newSelectedAnswer">
        /// The new answer.
        /// </param>
        private void RaiseSelectedAnswerChanged(TEnum newSelectedAnswer)
        {
            // The handler is copied to a local first so that a subscriber removed on another
            // thread between the check and the call does not cause a null call.
            var handler = this.SelectedAnswerChanged;

            if (handler != null)
            {
                handler(this, new SelectedAnswerChangedEventArgs<TEnum>(newSelectedAnswer));
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the selected answer of this question.
        /// </summary>
        public virtual TEnum SelectedAnswer
        {
            get
            {
                return this._selectedAnswer;
            }

            set
            {
                // Equal values are ignored, so the property notification and the event fire only
                // on a real change, and always in that order.
                if (!this._selectedAnswer.Equals(value))
                {
                    this._selectedAnswer = value;
                    this.RaisePropertyChanged(() => this.SelectedAnswer);
                    // Listeners receive the new value that has just been stored.
                    this.RaiseSelectedAnswerChanged(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this question is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }

            internal set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.RaisePropertyChanged(() => this.IsVisible);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user has specified an answer or not 
        /// if the question has visibility. Otherwise <c>true</c> is returned.
        /// </summary>
        internal bool IsAnswerValid
        {
            get
            {
                // A hidden question never blocks the page, whatever its answer.
                if (this.IsVisible)
                {
                    // A visible question is valid once any answer other than the unspecified one
                    // is chosen.
                    return !this.SelectedAnswer.Equals(this.UnspecifiedAnswer);
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the unspecified answer of this question.
        /// </summary>
        internal abstract TEnum UnspecifiedAnswer { get; }

        #endregion
    }
}
