using System;
using System.Linq.Expressions;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;
using DriveViewCommonIconMessages = FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels
{
    /// <summary>
    /// Represents the base class for a multiple choice question
    /// </summary>
    /// <typeparam name="TEnum">an enum type which represents the possible answers</typeparam>
    internal abstract class MultipleChoiceQuestionViewModelBase<TEnum> : ViewModelBase where TEnum : struct, IConvertible, IComparable
    {
        private TEnum _selectedAnswer;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleChoiceQuestionViewModelBase{TEnum}" /> class.
        /// </summary>
        protected MultipleChoiceQuestionViewModelBase()
        {
            // Validation runs before the answers are built, so a TEnum that is not a suitable enum
            // fails at construction instead of producing an answer list.
            EnumTypeManager.ValidateEnumType<TEnum>();

            PopulatePossibleAnswers();
            InformationExpanderIconMessage = new ExpanderIconMessageViewModel(DriveViewCommonIconMessages.Options.IconType.InformationCircle);
            WarningIconMessage = new IconMessageViewModel(DriveViewCommonIconMessages.Options.IconType.Warning);
        }

        /// <summary>
        /// Event raised when the selected answer changes
        /// </summary>
        public event EventHandler<SelectedAnswerChangedEventArgs<TEnum>> SelectedAnswerChanged;

        /// <summary>
        /// Gets the title for this multiple choice question
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Gets the subtitle for this multiple choice question
        /// </summary>
        public abstract string Subtitle { get; }

        /// <summary>
        /// Gets the posed question for the user
        /// </summary>
        public abstract string Question { get; }

        /// <summary>
        /// Gets the full description object of all possible answers
        /// </summary>
        public EnumMemberCollection<TEnum> PossibleAnswers { get; private set; }

        /// <summary>
        /// Gets or sets the users selected answer that can override the default based on evaluation
        /// </summary>
        public virtual TEnum SelectedAnswer
        {
            get
            {
                return _selectedAnswer;
            }

            set
            {
                // The initial value is default(TEnum) with no event. Assigning an equal value
                // raises neither PropertyChanged nor SelectedAnswerChanged.
                if (!_selectedAnswer.Equals(value))
                {
                    _selectedAnswer = value;
                    // PropertyChanged is raised before SelectedAnswerChanged. Bound views
                    // therefore update before other listeners react.
                    RaisePropertyChanged(() => ((MultipleChoiceQuestionViewModelBase<TEnum>)this).SelectedAnswer);
                    RaiseSelectedAnswerChanged(value);
                }
            }
        }

        /// <summary>
        /// Gets information message related to motor autotuning
        /// </summary>
        public ExpanderIconMessageViewModel InformationExpanderIconMessage { get; private set; }

        /// <summary>
        /// Gets the warning message icon view model for motor autotune page
        /// </summary>
        public IconMessageViewModel WarningIconMessage { get; private set; }

        private void PopulatePossibleAnswers()
        {
            var enumMemberFactory = new EnumMemberFactory<TEnum>();
            PossibleAnswers = enumMemberFactory.CreateEnumMembers();
        }

        /// <summary>
        /// Raises the selected answer changed event.
        /// </summary>
        /// <param name="newSelectedAnswer">The new selected answer.</param>
        private void RaiseSelectedAnswerChanged(TEnum newSelectedAnswer)
        {
            // The handler is copied first so that a subscriber removed between the check and the
            // call cannot cause a null invocation.
            EventHandler<SelectedAnswerChangedEventArgs<TEnum>> handler = SelectedAnswerChanged;
            if (handler != null)
            {
                handler(this, new SelectedAnswerChangedEventArgs<TEnum>(newSelectedAnswer));
            }
        }
    }
}
