/*
 * Turns the hand-off-auto coordinator's parameter collections and fixed resource text into content
 * models for a guided-setup page. Each property getter builds a fresh model on every read. It does
 * so either through the parameter or I/O content factory, or by creating a yes/no multiple-choice
 * question, and it tags help links with the "tab-HandOffAuto" prefix. The constructor subscribes
 * to the coordinator's PropertyChanged. The handler re-announces three coordinator collection
 * changes under this service's own property names, so bound views can re-read the matching
 * getters. Nothing is cached, so each getter reads the coordinator at the moment it is called.
 */
#region Namespaces

using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using AppResources = FenveZa.GuidedSetup.Shared.Properties.Resources;
using FenveZa.GuidedSetup.Shared.ContextHelp;

#endregion

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// Derives from ContentServiceBase to get RaisePropertyChanged, which only the coordinator
    /// handler at the end of the class uses.
    /// </summary>
    public sealed class HandOffAutoSetupContentService : ContentServiceBase, IHandOffAutoSetupContentService
    {
        #region Fields

        private readonly FenveZa.GuidedSetup.Shared.Factories.IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        private readonly IHandOffAutoSetupCoordinator _coordinator;
        /// <summary>
        /// This prefix goes into every ContextHelpModel and onto every item list here. TitleContent
        /// also repeats the same text as a literal help id, so changing one without the other makes
        /// them diverge.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-HandOffAuto";
        #endregion Fields

        #region Constructors

        public HandOffAutoSetupContentService(IHandOffAutoSetupCoordinator coordinator,
            FenveZa.GuidedSetup.Shared.Factories.IParameterContentModelFactory parameterContentModelFactory, IIoParameterContentModelFactory ioParameterContentModelFactory, 
            IContentRepository contentRepository)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;

            _contentRepository = contentRepository;
            _coordinator = coordinator;

            // Subscribing after _coordinator is assigned ties change forwarding to this service's
            // lifetime. A null coordinator throws here rather than at the first property read.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Uses the Build overload with no parameter list, only heading text and help. The title
        /// comes from the shared AppResources, while the description comes from this assembly's
        /// Resources.
        /// </summary>
        public IParameterContentModel TitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(
                    AppResources.HandOffAutoSetup_TitleContent_Title,
                    Resources.HandOffAutoSetup_F600_TitleContent_Description,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "tab-HandOffAuto",
                        ContextHelpPrefix = _helpContextPrefix
                    });
            }
        }

        public IParameterContentModel SwitchingSelection
        {
            get
            {
                // ToList enumerates the coordinator sequence once. That way the items given the
                // help prefix are the same instances passed to Build, even if the sequence is a
                // deferred query that would yield new objects when enumerated again.
                var switchingSelectionModels = _coordinator.SwitchingSelectionModels.ToList();
                switchingSelectionModels.SetContextHelpPrefix(_helpContextPrefix);
                return _parameterContentModelFactory.Build(
                    switchingSelectionModels,
                    Resources.HandOffAutoSetup_SwitchingSelection_Title,
                    Resources.HandOffAutoSetup_SwitchingSelection_Description,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "handOffAuto_ControlInputSwitchingSelection",
                        ContextHelpPrefix = _helpContextPrefix
                    });
            }
        }

        public IIoParameterContentModel HandAndAutoTerminalIo
        {
            get
            {
                // Same copy-then-prefix pattern as SwitchingSelection, but it goes through the I/O
                // factory because the result is an IIoParameterContentModel. Changes to
                // HandAndAutoTerminalIoModels are re-raised under this property's name.
                var handAndAutoTerminalIoModels = _coordinator.HandAndAutoTerminalIoModels.ToList();
                handAndAutoTerminalIoModels.SetContextHelpPrefix(_helpContextPrefix);
                return _ioParameterContentModelFactory.Build(handAndAutoTerminalIoModels,
                    Resources.HandOffAutoSetup_TerminalConfiguration_Title,
                    Resources.HandOffAutoSetup_TerminalConfiguration_Description,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "handOffAuto_TerminalConfiguration",
                        ContextHelpPrefix = _helpContextPrefix
                        
                    });
            }
        }

        /// <summary>
        /// A new question object is built on every read. TitleContextHelp covers the heading and
        /// QuestionContextHelp covers the question, each with its own help id under the same
        /// prefix. Items are the repository's shared yes/no pairs, so answer keys match the other
        /// questions here.
        /// </summary>
        public IMultipleChoiceQuestionModel WatchdogRequiredQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.HandOffAutoSetup_RemoteControl_Title,
                    Description = Resources.HandOffAutoSetup_RemoteControl_Description,
                    Question = Resources.HandOffAutoSetup_Watchdog_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel(){ContextHelpId = "handOffAuto_RemoteControlInterfaces", ContextHelpPrefix = _helpContextPrefix},
                    QuestionContextHelp = new ContextHelpModel(){ContextHelpId = "handOffAuto_ControlWordWatchDogRequiredQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Empty title and description leave only the question text, and no TitleContextHelp is
        /// set, so only the question carries help.
        /// </summary>
        public IMultipleChoiceQuestionModel HandModeTimeoutQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = string.Empty,
                    Description = string.Empty,
                    Question = Resources.HandOffAutoSetup_HandModeQuestion_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "handOffAuto_TimeoutQuestion", ContextHelpPrefix = _helpContextPrefix }

                };
            }
        }

        public IMultipleChoiceQuestionModel PowerUpInAutoQuestion
        {
            get
            {
                // Title and Description are left at MultipleChoiceQuestionModel's defaults, unlike
                // HandModeTimeoutQuestion, which sets them to string.Empty.
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.HandOffAutoSetup_PowerUpInAutoQuestion_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "handOffAuto_PowerUpInAutoQuestion", ContextHelpPrefix = _helpContextPrefix }

                };
            }
        }

        public IParameterContentModel RemoteControlContent
        {
            get
            {
                var remoteControlModels = _coordinator.RemoteControlModels.ToList();
                remoteControlModels.SetContextHelpPrefix(_helpContextPrefix);
                // Empty title and description plus a null help model give a bare parameter list
                // with no heading or help link of its own. The items still receive the prefix on
                // the line above.
                return _parameterContentModelFactory.Build(remoteControlModels,
                    string.Empty,
                    string.Empty,
                    null);
            }
        }

        public IParameterContentModel CsaContent
        {
            get
            {
                var controlStatusAlarmModels = _coordinator.ControlStatusAlarmModels.ToList();
                controlStatusAlarmModels.SetContextHelpPrefix(_helpContextPrefix);
                // Only a description is shown, with an empty title, yet a help model is still
                // attached to the block.
                return _parameterContentModelFactory.Build(controlStatusAlarmModels,
                    string.Empty,
                    Resources.HandOffAutoSetup_CsaParameters_Description,
                    new ContextHelpModel(){ContextHelpId = "handOffAuto_CsaParameters", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        public IParameterContentModel HandReferencesContent
        {
            get
            {
                var handReferencesModels = _coordinator.HandReferencesModels.ToList();
                handReferencesModels.SetContextHelpPrefix(_helpContextPrefix);
                // Changes to HandReferencesModels on the coordinator are re-raised under this
                // property's name.
                return _parameterContentModelFactory.Build(handReferencesModels,
                    Resources.HandOffAutoSetup_HandReferences_Title,
                    Resources.HandOffAutoSetup_HandReferences_Description,
                    new ContextHelpModel(){ContextHelpId = "handOffAuto_HandReferences", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        public IParameterContentModel HandModeDigitalContent
        {
            get
            {
                var handModeDigitalModels = _coordinator.HandModeDigitalModels.ToList();
                handModeDigitalModels.SetContextHelpPrefix(_helpContextPrefix);
                // Bare list like RemoteControlContent. No coordinator change is forwarded for
                // HandModeDigitalModels, so bound views see new items only on a fresh read.
                return _parameterContentModelFactory.Build(handModeDigitalModels,
                    string.Empty,
                    string.Empty,
                    null);
            }
        }

        public IIoParameterContentModel HandModeAnalogInputIo
        {
            get
            {
                var handModeAnalogInputIoModels = _coordinator.HandModeAnalogInputIoModels.ToList();
                handModeAnalogInputIoModels.SetContextHelpPrefix(_helpContextPrefix);
                // Bare I/O list with no heading or help. Changes to HandModeAnalogInputIoModels
                // are not forwarded by the handler below.
                return _ioParameterContentModelFactory.Build(handModeAnalogInputIoModels,
                    string.Empty,
                    string.Empty,
                    null);
            }
        }

        public IParameterContentModel HandModeAnalogInputIoModeContent
        {
            get
            {
                var handModeAnalogInputModeModels = _coordinator.HandModeAnalogInputModeModels.ToList();
                handModeAnalogInputModeModels.SetContextHelpPrefix(_helpContextPrefix);
                // Bare list. Changes to HandModeAnalogInputModeModels are re-raised under this
                // property's name.
                return _parameterContentModelFactory.Build(handModeAnalogInputModeModels,
                    string.Empty,
                    string.Empty,
                    null);
            }
        }

        public IParameterContentModel HandModeTimeoutContent
        {
            get
            {
                var handModeTimeoutModels = _coordinator.HandModeTimeoutModels.ToList();
                handModeTimeoutModels.SetContextHelpPrefix(_helpContextPrefix);

                // Bare list with no forwarding for HandModeTimeoutModels.
                return _parameterContentModelFactory.Build(handModeTimeoutModels,
                    string.Empty,
                    string.Empty,
                    null);
            }
        }

        #endregion Properties

        #region Methods

        #region Event Handlers

        /// <summary>
        /// Maps coordinator property names to this service's property names by string:
        /// HandAndAutoTerminalIoModels to HandAndAutoTerminalIo, HandReferencesModels to
        /// HandReferencesContent, and HandModeAnalogInputModeModels to
        /// HandModeAnalogInputIoModeContent. Any other name, and a null PropertyName, raises
        /// nothing. Equals compares the string values. Because both sides are literals, renaming
        /// either property silently stops the forwarding for it.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "HandAndAutoTerminalIoModels"))
            {
                RaisePropertyChanged("HandAndAutoTerminalIo");
            }

            if (Equals(e.PropertyName, "HandReferencesModels"))
            {
                RaisePropertyChanged("HandReferencesContent");
            }


            if (Equals(e.PropertyName, "HandModeAnalogInputModeModels"))
            {
                RaisePropertyChanged("HandModeAnalogInputIoModeContent");
            }
        }

        #endregion Event Handlers

        #endregion Methods
    }
}
