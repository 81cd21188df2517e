/*
 * Builds a branching set of autotune setup questions for one device and turns the answers into the
 * configuration's autotune type. Initialize picks a question set by the device's Mode value. Each
 * question's SelectedAnswer change goes to a handler that either appends the next question to the
 * visible path or asks the type factory for an autotune type. Any answer first trims the questions
 * after the one answered and clears the configuration, so changing an early answer discards later
 * steps. Adding a question to the path runs its Initialise, and ProcessAnswers replays the newest
 * question's handler when it already has an answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Types;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Factories
{
    public class OlympianQuestionFactory : BindableBase, IQuestionFactory
    {
        private readonly IAutotuneTypeFactory _autotuneTypeFactory;

        private readonly IConfiguration _configuration;

        private readonly IConnectViewHost3 _connectViewHost;

        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// Every question created for the chosen mode, answered or not. It is null until Initialize
        /// builds a set, and each step looks questions up in it by exact runtime type.
        /// </summary>
        private List<IQuestionModel> _allQuestions;

        /// <summary>
        /// Maps each question type to the same handler subscribed to its SelectedAnswer, so
        /// ProcessAnswers can rerun routing without a real property change. Dictionary.Add throws
        /// on a repeated type, so Initialize must run at most once per instance.
        /// </summary>
        private readonly Dictionary<Type, Action<object, PropertyChangedEventArgs>> _actionsList = new Dictionary<Type, Action<object, PropertyChangedEventArgs>>();

        /// <summary>
        /// The questions currently shown, in the order they were reached. SetStartStep and
        /// SetNextStep add one question at a time, and ClearFollowingSteps removes from the end.
        /// </summary>
        private readonly ObservableCollection<IQuestionModel> _selectedPathQuestions = new ObservableCollection<IQuestionModel>();

        public OlympianQuestionFactory(IConnectViewHost3 connectViewHost, IConfiguration configuration, IAutotuneTypeFactory autotuneTypeFactory, ISettingsProvider settingsProvider)
        {
            _connectViewHost = connectViewHost;
            _configuration = configuration;
            _autotuneTypeFactory = autotuneTypeFactory;
            _settingsProvider = settingsProvider;
            // The handler calls Initialise on each question as it joins the path, so a question's
            // stored answer is applied only once the question becomes visible.
            WeakEventManager<ObservableCollection<IQuestionModel>, NotifyCollectionChangedEventArgs>.AddHandler(this._selectedPathQuestions, "CollectionChanged", SelectedPathQuestionsOnCollectionChanged);
        }

        public bool IsApplicable => _connectViewHost.Device.Classifier.IsOneOf(Products.DTxxx);

        public void Initialize()
        {
            // Mode 1 builds the two-question set and mode 2 the three-question set. Any other
            // value builds nothing, which leaves _allQuestions null and Questions empty.
            if (_connectViewHost.Device.Mode.Value == 1L)
            {
                BuildOpenLoop();

            }
            else if (_connectViewHost.Device.Mode.Value == 2L)
            {
                BuildRfcA();
            }
        }
        public IOrderedEnumerable<IQuestionModel> Questions
        {

			// The constant sort key keeps insertion order because OrderBy is stable. The query is
			// deferred, so each enumeration reflects the path at that moment, and so does the copy
			// stored in _configuration.Questions.
			get { return _selectedPathQuestions.OrderBy(_ => 1); }

        }

        private void SelectedPathQuestionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions need work here, because Clear and RemoveAt raise Reset and Remove. An
            // Add on this collection carries a single item, which is read from NewItems[0].
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems[0] is QuestionModel newQuestion)
                    {
                        newQuestion.Initialise();
                    }
                    break;
            }
        }
        private void BuildOpenLoop()
        {
            List<IQuestionModel> questions = new List<IQuestionModel>();

            var q1 = new MotorUnloadedQuestion(_settingsProvider, _connectViewHost);
            // Answer 1 leads to DirectionQuestion, and answer 0 ends the path with
            // BasicAutotuneType.
            PropertyChangedEventManager.AddHandler(q1, MotorUnloadedQuestion_OpenLoop_OnPropertyChanged, nameof(MotorUnloadedQuestion.SelectedAnswer));
            _actionsList.Add(typeof(MotorUnloadedQuestion), MotorUnloadedQuestion_OpenLoop_OnPropertyChanged);

            questions.Add(q1);

            var q2 = new DirectionQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(q2, DirectionQuestion_OpenLoopRfcA_OnPropertyChanged, nameof(DirectionQuestion.SelectedAnswer));
            _actionsList.Add(typeof(DirectionQuestion), DirectionQuestion_OpenLoopRfcA_OnPropertyChanged);

            questions.Add(q2);

            this._allQuestions = questions;
            this.SetStartStep<MotorUnloadedQuestion>();
        }

        private void BuildRfcA()
        {
            List<IQuestionModel> questions = new List<IQuestionModel>();

            var q1 = new MotorUnloadedQuestion(_settingsProvider, _connectViewHost);
            // In this set answer 0 leads to RunAboveBaseSpeedQuestion instead of ending the path,
            // so the same question class gets a different handler than in BuildOpenLoop.
            PropertyChangedEventManager.AddHandler(q1, FreeToRotateQuestion_RfcA_OnPropertyChanged, nameof(MotorUnloadedQuestion.SelectedAnswer));
            _actionsList.Add(typeof(MotorUnloadedQuestion), FreeToRotateQuestion_RfcA_OnPropertyChanged);

            questions.Add(q1);

            var q2 = new DirectionQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(q2, DirectionQuestion_OpenLoopRfcA_OnPropertyChanged, nameof(DirectionQuestion.SelectedAnswer));
            _actionsList.Add(typeof(DirectionQuestion), DirectionQuestion_OpenLoopRfcA_OnPropertyChanged);

            questions.Add(q2);

            var q3 = new RunAboveBaseSpeedQuestion();
            PropertyChangedEventManager.AddHandler(q3, RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged, nameof(RunAboveBaseSpeedQuestion.SelectedAnswer));
            _actionsList.Add(typeof(RunAboveBaseSpeedQuestion), RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged);

            questions.Add(q3);

            this._allQuestions = questions;
            this.SetStartStep<MotorUnloadedQuestion>();
        }

        private void MotorUnloadedQuestion_OpenLoop_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is MotorUnloadedQuestion freeQuestion)
            {
                if (freeQuestion.SelectedAnswer?.SelectionControlType == 1L)
                {
                    // The return keeps the second check from running. With a null SelectedAnswer
                    // both comparisons are false and nothing changes.
                    this.SetNextStep<MotorUnloadedQuestion, DirectionQuestion>();
					return;
                }

                if (freeQuestion.SelectedAnswer?.SelectionControlType == 0L)
                {
                    this.SetAutotuneType<MotorUnloadedQuestion, BasicAutotuneType>();
                }
            }
        }

        private void FreeToRotateQuestion_RfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is MotorUnloadedQuestion freeQuestion)
            {
                if (freeQuestion.SelectedAnswer?.SelectionControlType == 1L)
                {
                    this.SetNextStep<MotorUnloadedQuestion, DirectionQuestion>();
                    return;
                }

                if (freeQuestion.SelectedAnswer?.SelectionControlType == 0L)
                {
                    this.SetNextStep<MotorUnloadedQuestion, RunAboveBaseSpeedQuestion>();
                }
            }
        }
        private void DirectionQuestion_OpenLoopRfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is DirectionQuestion directionQuestion)
            {
                // Answer 1 means forward and 2 means reverse. SetAutotuneType has already copied a
                // parsed direction into the type, and the assignment right after it sets the
                // direction explicitly.
                if (directionQuestion.SelectedAnswer?.SelectionControlType == 1L)
                {
                    this.SetAutotuneType<DirectionQuestion, ImprovedAutotuneType>();
                    (_configuration.Type as IRotatingAutotuneType).Direction = Direction.Forward;
                    return;
                }

                if (directionQuestion.SelectedAnswer?.SelectionControlType == 2L)
                {
                    this.SetAutotuneType<DirectionQuestion, ImprovedAutotuneType>();
                    (_configuration.Type as IRotatingAutotuneType).Direction = Direction.Reverse;
                }
            }


        }

        private void RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is RunAboveBaseSpeedQuestion runQuestion)
            {
                // Answer 1 selects UnknownAutotuneType and 0 selects BasicAutotuneType, and the
                // path ends here either way.
                if (runQuestion.SelectedAnswer?.SelectionControlType == 1L)
                {
                    this.SetAutotuneType<RunAboveBaseSpeedQuestion, UnknownAutotuneType>();
                    return;
                }

                if (runQuestion.SelectedAnswer?.SelectionControlType == 0L)
                {
                    this.SetAutotuneType<RunAboveBaseSpeedQuestion, BasicAutotuneType>();
                }
            }
        }

        private void SetStartStep<T>()
        {
            // The match is on exact type, so a subclass of T would not be found.
            var item = _allQuestions.FirstOrDefault(fi => fi.GetType() == typeof(T));
            // Clearing first makes the chosen question the only step, and the Add then triggers
            // its Initialise.
            this._selectedPathQuestions.Clear();
            this._selectedPathQuestions.Add(item);
            this.RaisePropertyChanged(nameof(Questions));
        }

        /// <summary>
        /// Example: with path [MotorUnloaded] and answer 1, the trim leaves [MotorUnloaded] and
        /// DirectionQuestion is appended and initialised. ProcessAnswers then runs
        /// DirectionQuestion's handler if that question already has an answer, which can set the
        /// autotune type at once.
        /// </summary>
        private void SetNextStep<TCurrent, TNext>()
        {
            this.ClearFollowingSteps<TCurrent>();

            var item = _allQuestions.FirstOrDefault(fi => fi.GetType() == typeof(TNext));
            this._selectedPathQuestions.Add(item);
            this.ProcessAnswers();
            this.RaisePropertyChanged(nameof(Questions));
        }

        private void ClearFollowingSteps<TCurrent>()
        {
            // If TCurrent is not on the path, nothing is removed, but the configuration is still
            // reset below.
            var current = _selectedPathQuestions.FirstOrDefault(fi => fi.GetType() == typeof(TCurrent));
            if (current != null)
            {
                var index = this._selectedPathQuestions.IndexOf(current);
                // Removes from the end down to just after the current question. With three steps
                // and the current question at index 0, index 2 is removed first and then index 1.
                for (int i = this._selectedPathQuestions.Count - 1; i > index; i--)
                {
                    this._selectedPathQuestions.RemoveAt(i);
                }
            }
            // Any earlier choice depended on the answers that may have changed, so the
            // configuration stays empty until a handler sets a new type.
            _configuration.Type = null;
            _configuration.Questions = null;

            this.RaisePropertyChanged(nameof(Questions));
        }

        private void SetAutotuneType<TCurrent, TAutotune>()
        {
            this.ClearFollowingSteps<TCurrent>();
            var type = this._autotuneTypeFactory.GetType<TAutotune>();

            // Only rotating types carry a direction. It is taken from the DirectionQuestion on the
            // path, if there is one, by parsing that question's SelectionControlType number as a
            // Direction.
            if (type is IRotatingAutotuneType rotation)
            {
                var directionQuestion = this._selectedPathQuestions.FirstOrDefault(fi => fi is DirectionQuestion);
                if (directionQuestion != null)
                {
                    Direction result;
					Enum.TryParse<Direction>(directionQuestion.SelectedAnswer.SelectionControlType.ToString(), out result);
                    rotation.Direction = result;
                }
            }
            // Questions is assigned after the trim, so the stored path ends at the question that
            // chose the type.
            _configuration.Type = type;
            _configuration.Questions = this.Questions;
        }

        private void ProcessAnswers()
        {
            // Only the newest question is replayed. A handler reached this way may call
            // SetNextStep again, so answers that are already present can carry the path forward
            // several steps.
            var lastQuestion = Questions.LastOrDefault();

            if (lastQuestion?.SelectedAnswer != null && _actionsList.TryGetValue(lastQuestion.GetType(), out var action))
            {
                // The empty property name only fills the argument. The handlers ignore the event
                // arguments and read the sender.
                action(lastQuestion, new PropertyChangedEventArgs(""));
            }

        }
    }
}
