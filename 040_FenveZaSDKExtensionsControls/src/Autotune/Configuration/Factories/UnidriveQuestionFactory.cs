/*
 * Builds and steers a branching question path that chooses an autotune type for the connected
 * drive. Initialize picks one of three question sets from the device mode value, hooks a handler
 * to each question's SelectedAnswer and puts the first question on the path. Each answer either
 * appends the next question through SetNextStep or ends the path through SetAutotuneType, which
 * writes the chosen type and the path into the shared configuration. Changing an earlier answer
 * cuts off every later step and clears the configuration first, and ProcessAnswers replays any
 * answer a re-added question still holds, so the rest of the path rebuilds itself.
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
    public class UnidriveQuestionFactory : BindableBase, IQuestionFactory
    {
        private readonly IConnectViewHost3 _connectViewHost;
        /// <summary>
        /// Maps each question's runtime type to its handler so ProcessAnswers can rerun it without
        /// a real property change; keys are unique, so one build adds each question type once.
        /// </summary>
        private readonly Dictionary<Type, Action<object, PropertyChangedEventArgs>> _actionsList = new Dictionary<Type, Action<object, PropertyChangedEventArgs>>();
        private readonly IConfiguration _configuration;
        private readonly IAutotuneTypeFactory _autotuneTypeFactory;
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// The questions currently on the path, in answer order; adding to it triggers
        /// initialisation of the added question.
        /// </summary>
        private readonly ObservableCollection<IQuestionModel> _selectedPathQuestions = new ObservableCollection<IQuestionModel>();
        /// <summary>
        /// Every question of the built set, whether or not it is on the path; SetStartStep and
        /// SetNextStep look up questions here by exact type.
        /// </summary>
        private List<IQuestionModel> _allQuestions;

        public UnidriveQuestionFactory(IConnectViewHost3 connectViewHost, IConfiguration configuration, IAutotuneTypeFactory autotuneTypeFactory, ISettingsProvider settingsProvider)
        {
            _connectViewHost = connectViewHost;
            _configuration = configuration;
            _autotuneTypeFactory = autotuneTypeFactory;
            _settingsProvider = settingsProvider;
            // The weak subscription keeps the collection from holding the factory alive through
            // its handler.
            WeakEventManager<ObservableCollection<IQuestionModel>, NotifyCollectionChangedEventArgs>.AddHandler(_selectedPathQuestions, nameof(ObservableCollection<IQuestionModel>.CollectionChanged), SelectedPathQuestionsOnCollectionChanged);
        }

        /// <summary>
        /// Runs when a question joins the path, including when it is re-added after a truncation,
        /// so it is initialised again each time.
        /// </summary>
        private void SelectedPathQuestionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear raises Reset and RemoveAt raises Remove, so only appends reach the
            // initialisation below.
            if (e.Action != NotifyCollectionChangedAction.Add) return;
            // ObservableCollection.Add adds one item at a time, so the first new item is the whole
            // change; questions that are not QuestionModel are added without initialisation.
            if (e.NewItems[0] is QuestionModel question) question.Initialise();
        }

        /// <summary>
        /// True only for a Unidrive classifier that matches none of the Mentor, Commander or
        /// UnidriveEco products.
        /// </summary>
        public bool IsApplicable => _connectViewHost.Device.Classifier.IsOneOf(Products.Unidrive)
                                    && !_connectViewHost.Device.Classifier.IsOneOf(Products.Mentor)
                                    && !_connectViewHost.Device.Classifier.IsOneOf(Products.Commander)
                                    && !_connectViewHost.Device.Classifier.IsOneOf(Products.UnidriveEco);
        
        /// <summary>
        /// Must run at most once per instance: a second build would add the same types to
        /// _actionsList, and Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Initialize()
        {
            // Mode 3 uses the RfcS set, 1 the open-loop set and 2 the RfcA set; any other value
            // builds nothing and leaves the path empty.
            if (_connectViewHost.Device.Mode.Value == 3)
                BuildRfcS();
            else if (_connectViewHost.Device.Mode.Value == 1)
                BuildOpenLoop();
            else if (_connectViewHost.Device.Mode.Value == 2)
                BuildRfcA(); 
        }

        /// <summary>
        /// The constant sort key keeps path order because LINQ's OrderBy is stable. The query is
        /// deferred, so each enumeration reads the live path.
        /// </summary>
        public IOrderedEnumerable<IQuestionModel> Questions => _selectedPathQuestions.OrderBy(_ => 1);
        
        /// <summary>
        /// RfcS path: Encoder feedback ends at full stationary; Sensorless asks motor type;
        /// induction ends at full stationary, permanent magnet asks whether the motor is unloaded.
        /// Yes asks direction and ends at rotating; No asks the constrained-shaft question and ends
        /// at full stationary.
        /// </summary>
        private void BuildRfcS()
        {
            var questions = new List<IQuestionModel>();
            
            var feedbackCheck = new FeedbackModeQuestion(_settingsProvider, _connectViewHost);
            // The manager delivers only SelectedAnswer changes here and holds the factory weakly.
            PropertyChangedEventManager.AddHandler(feedbackCheck, FeedbackModeCheck_RfcS_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(FeedbackModeQuestion), FeedbackModeCheck_RfcS_OnPropertyChanged);
            questions.Add(feedbackCheck);

            var motorTypeQuestion = new MotorTypeQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(motorTypeQuestion, MotorTypeQuestion_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(MotorTypeQuestion), MotorTypeQuestion_OnPropertyChanged);
            questions.Add(motorTypeQuestion);

            var freeToRotateQuestion = new MotorUnloadedQuestion(_settingsProvider, _connectViewHost);
            PropertyChangedEventManager.AddHandler(freeToRotateQuestion, FreeToRotateQuestion_RFCs_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(MotorUnloadedQuestion), FreeToRotateQuestion_RFCs_OnPropertyChanged);
            questions.Add(freeToRotateQuestion);

            var directionQuestion = new DirectionQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(directionQuestion, DirectionQuestion_RFCs_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(DirectionQuestion), DirectionQuestion_RFCs_OnPropertyChanged);
            questions.Add(directionQuestion);
            
            var brakeConstrainedQuestion = new MotorShaftConstrainedQuestion(_settingsProvider, _connectViewHost);
            PropertyChangedEventManager.AddHandler(brakeConstrainedQuestion, BrakeConstrainedQuestion_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(MotorShaftConstrainedQuestion), BrakeConstrainedQuestion_OnPropertyChanged);
            questions.Add(brakeConstrainedQuestion);
            
            _allQuestions = questions;
            SetStartStep<FeedbackModeQuestion>();
        }

        /// <summary>
        /// Open-loop path: unloaded Yes asks direction and ends at the improved type; No ends at
        /// basic.
        /// </summary>
        private void BuildOpenLoop()
        {
            var questions = new List<IQuestionModel>();

            var freeToRotateQuestion = new MotorUnloadedQuestion(_settingsProvider, _connectViewHost);
            PropertyChangedEventManager.AddHandler(freeToRotateQuestion, MotorUnloadedQuestion_OpenLoop_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(MotorUnloadedQuestion), MotorUnloadedQuestion_OpenLoop_OnPropertyChanged);
            questions.Add(freeToRotateQuestion);

            var directionQuestion = new DirectionQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(directionQuestion, DirectionQuestion_OpenLoopRfcA_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(DirectionQuestion), DirectionQuestion_OpenLoopRfcA_OnPropertyChanged);
            questions.Add(directionQuestion);

            _allQuestions = questions;
            SetStartStep<MotorUnloadedQuestion>();
        }

        /// <summary>
        /// RfcA path: unloaded Yes asks direction and ends at the improved type; No asks about
        /// running above base speed, where Yes ends at the unknown type and No at basic.
        /// </summary>
        private void BuildRfcA()
        {
            var questions = new List<IQuestionModel>();
            
            var freeToRotateQuestion = new MotorUnloadedQuestion(_settingsProvider, _connectViewHost);
            PropertyChangedEventManager.AddHandler(freeToRotateQuestion, FreeToRotateQuestion_RfcA_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(MotorUnloadedQuestion), FreeToRotateQuestion_RfcA_OnPropertyChanged);
            questions.Add(freeToRotateQuestion);
            
            var directionQuestion = new DirectionQuestion(_settingsProvider);
            PropertyChangedEventManager.AddHandler(directionQuestion, DirectionQuestion_OpenLoopRfcA_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(DirectionQuestion), DirectionQuestion_OpenLoopRfcA_OnPropertyChanged);
            questions.Add(directionQuestion);

            var speedQuestion = new RunAboveBaseSpeedQuestion();
            PropertyChangedEventManager.AddHandler(speedQuestion, RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged, nameof(IQuestionModel.SelectedAnswer));
            _actionsList.Add(typeof(RunAboveBaseSpeedQuestion), RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged);
            questions.Add(speedQuestion);

            _allQuestions = questions;
            SetStartStep<MotorUnloadedQuestion>();
        }

        /// <summary>
        /// Like every handler below, it ignores a null answer, so clearing an answer leaves later
        /// steps and the configuration in place.
        /// </summary>
        private void MotorTypeQuestion_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MotorTypeQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)MotorType.Induction)
            {
                SetAutotuneType<MotorTypeQuestion, FullStationaryAutotuneType>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)MotorType.PermanentMagnet)
            {
                SetNextStep<MotorTypeQuestion, MotorUnloadedQuestion>();
            }
        }

        /// <summary>
        /// Encoder ends the path at once; Sensorless continues to the motor type question.
        /// </summary>
        private void FeedbackModeCheck_RfcS_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is FeedbackModeQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)FeedbackType.Encoder)
            {
                SetAutotuneType<FeedbackModeQuestion, FullStationaryAutotuneType>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)FeedbackType.Sensorless)
            {
                SetNextStep<FeedbackModeQuestion, MotorTypeQuestion>();
            }
        }
        /// <summary>
        /// Unlike the RfcS and RfcA variants, a No here ends the path with the basic type.
        /// </summary>
        private void MotorUnloadedQuestion_OpenLoop_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MotorUnloadedQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.Yes)
            {
                SetNextStep<MotorUnloadedQuestion, DirectionQuestion>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.No)
            {
                SetAutotuneType<MotorUnloadedQuestion, BasicAutotuneType>();
            }
        }

        private void FreeToRotateQuestion_RFCs_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MotorUnloadedQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.Yes)
            {
                SetNextStep<MotorUnloadedQuestion, DirectionQuestion>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.No)
            {
                SetNextStep<MotorUnloadedQuestion, MotorShaftConstrainedQuestion>();
            }
        }
        
        /// <summary>
        /// A No here leads to the base-speed question rather than the constrained-shaft one used by
        /// RfcS.
        /// </summary>
        private void FreeToRotateQuestion_RfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MotorUnloadedQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.Yes)
            {
                SetNextStep<MotorUnloadedQuestion, DirectionQuestion>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)FreeToRotateType.No)
            {
                SetNextStep<MotorUnloadedQuestion, RunAboveBaseSpeedQuestion>();
            }
        }

        /// <summary>
        /// Shared by the open-loop and RfcA sets; both directions choose the improved type, then
        /// write the direction onto it again after SetAutotuneType has copied it from the path.
        /// </summary>
        private void DirectionQuestion_OpenLoopRfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DirectionQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)Direction.Forward)
            {
                SetAutotuneType<DirectionQuestion, ImprovedAutotuneType>();
                ((IRotatingAutotuneType)_configuration.Type).Direction = Direction.Forward;
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)Direction.Reverse)
            {
                SetAutotuneType<DirectionQuestion, ImprovedAutotuneType>();
                ((IRotatingAutotuneType)_configuration.Type).Direction = Direction.Reverse;
            }
        }

        /// <summary>
        /// Same as the open-loop and RfcA handler, except that it chooses the rotating type.
        /// </summary>
        private void DirectionQuestion_RFCs_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DirectionQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)Direction.Forward)
            {
                SetAutotuneType<DirectionQuestion, RotatingAutotuneType>();
                ((IRotatingAutotuneType)_configuration.Type).Direction = Direction.Forward;
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)Direction.Reverse)
            {
                SetAutotuneType<DirectionQuestion, RotatingAutotuneType>();
                ((IRotatingAutotuneType)_configuration.Type).Direction = Direction.Reverse;
            }
        }

        /// <summary>
        /// Both answers end the path, so this question is always the last step on its branch.
        /// </summary>
        private void RunAboveBaseSpeedQuestion_RfcA_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is RunAboveBaseSpeedQuestion question))
                return;

            if (question.SelectedAnswer?.SelectionControlType == (int)RunAboveBaseSpeed.Yes)
            {
                SetAutotuneType<RunAboveBaseSpeedQuestion, UnknownAutotuneType>();
                return;
            }
            if (question.SelectedAnswer?.SelectionControlType == (int)RunAboveBaseSpeed.No)
            {
                SetAutotuneType<RunAboveBaseSpeedQuestion, BasicAutotuneType>();
            }
        }
        /// <summary>
        /// Any answer change ends the path at full stationary; the answer's value is not checked.
        /// </summary>
        private void BrakeConstrainedQuestion_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MotorShaftConstrainedQuestion))
                return;
            SetAutotuneType<MotorShaftConstrainedQuestion, FullStationaryAutotuneType>();
        }

        /// <summary>
        /// Clear drops any earlier path before the first question is added.
        /// </summary>
        private void SetStartStep<T>()
        {
            var first = _allQuestions.FirstOrDefault(fi => fi.GetType() == typeof(T));
            _selectedPathQuestions.Clear();
            _selectedPathQuestions.Add(first);
            RaisePropertyChanged(nameof(Questions));
        }

        /// <summary>
        /// For example, path [Feedback, MotorType, MotorUnloaded, Direction] and MotorType answered
        /// again with permanent magnet: ClearFollowingSteps leaves [Feedback, MotorType],
        /// MotorUnloaded is appended and initialised, and ProcessAnswers replays its answer if it
        /// still has one.
        /// </summary>
        private void SetNextStep<TCurrent, TNext>()
        {
            ClearFollowingSteps<TCurrent>();
            var next = _allQuestions.FirstOrDefault(fi => fi.GetType() == typeof(TNext));
            _selectedPathQuestions.Add(next);
            // Can recurse: the replayed handler may call SetNextStep or SetAutotuneType again,
            // walking down the path until a question has no answer or the path ends.
            ProcessAnswers();
            RaisePropertyChanged(nameof(Questions));
        }

        /// <summary>
        /// If TCurrent is not on the path, nothing is removed, but the configuration is still
        /// cleared.
        /// </summary>
        private void ClearFollowingSteps<TCurrent>()
        {
            var current = _selectedPathQuestions.FirstOrDefault(fi => fi.GetType() == typeof(TCurrent));
            if (current != null)
            {
                var currentIndex = _selectedPathQuestions.IndexOf(current);
                // Removing from the end keeps lower indices valid; with [A, B, C, D] and current B
                // at index 1, index 3 then index 2 go, leaving [A, B].
                for (var i = _selectedPathQuestions.Count - 1; i > currentIndex; i--)
                {
                    _selectedPathQuestions.RemoveAt(i);
                }
            }
            // Any earlier result is dropped, so the configuration holds a type only while the path
            // ends in a terminal answer.
            _configuration.Type = null;
            _configuration.Questions = null;
            RaisePropertyChanged(nameof(Questions));
        }

        /// <summary>
        /// Ends the path at TCurrent: later steps are removed and no question is appended.
        /// </summary>
        private void SetAutotuneType<TCurrent, TAutotune>()
        {
            ClearFollowingSteps<TCurrent>();
            var newAutotuneType = _autotuneTypeFactory.GetType<TAutotune>();
            if (newAutotuneType is IRotatingAutotuneType rotatingAutotuneType)
            {
                // Only a direction question still on the path after the truncation counts; its
                // answer is read without a null check.
                var current = _selectedPathQuestions.FirstOrDefault(fi => fi is DirectionQuestion);
                if (current != null)
                {
                    // The answer's integer is turned into text and parsed back as Direction, so it
                    // maps by numeric value; if parsing fails, direction keeps the default value
                    // of Direction.
                    Enum.TryParse(((DirectionQuestion)current).SelectedAnswer.SelectionControlType.ToString(), out Direction direction);
                    rotatingAutotuneType.Direction = direction;
                }
            }
            _configuration.Type = newAutotuneType;
            // This stores the deferred Questions query, so the configuration sees later changes to
            // the path.
            _configuration.Questions = Questions;
        }

        /// <summary>
        /// Replays the handler of the question just appended, so an answer it kept from an earlier
        /// pass moves the path forward without user input.
        /// </summary>
        private void ProcessAnswers()
        {
            var lastAnswerQuestion = Questions.LastOrDefault();
            if (lastAnswerQuestion?.SelectedAnswer == null)
                return;
            
            // Looks up by exact runtime type, matching the keys the build method added.
            if (!_actionsList.TryGetValue(lastAnswerQuestion.GetType(), out var action))
                return;
            
            // The handlers ignore the event arguments, so an empty property name is enough.
            action.Invoke(lastAnswerQuestion, new PropertyChangedEventArgs(String.Empty));
        }
    }
}
