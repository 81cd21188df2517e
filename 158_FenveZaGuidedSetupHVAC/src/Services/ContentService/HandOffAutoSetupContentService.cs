/*
 * Builds the hand-off-auto page content from the coordinator. It covers a title, the auto
 * reference question, and parameter blocks for analog input, fixed reference, and acceleration and
 * deceleration. A text-only block points to another tab depending on the selected auto reference.
 * The constructor subscribes to the coordinator's PropertyChanged. When SelectedAutoReference
 * changes, the service raises PropertyChanged for that text-only block so bindings read its getter
 * again and show the new text. The acceleration text reads the maximum reference clamp from the
 * cached parameter repository on each read.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService
{
    public sealed class HandOffAutoSetupContentService : ContentServiceBase, IHandOffAutoSetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IHandOffAutoSetupCoordinator _coordinator;

        public HandOffAutoSetupContentService(IHandOffAutoSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _cachedParameterRepository = cachedParameterRepository;

            _coordinator = coordinator;
            // The subscription is what keeps ClosedLoopBACnetSetupContent in step with the
            // coordinator's auto reference selection.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        public IParameterContentModel TitleContent
        {
            get
            {
                // The title comes from the shared resources, while the description comes from the
                // HVAC resources.
                return _parameterContentModelFactory.Build(Shared.Properties.Resources.HandOffAutoSetup_TitleContent_Title,
                    Resources.HandOffAutoSetup_TitleContent_Description, new ContextHelpModel
                    {
                        ContextHelpId = "tab-HandOffAuto"
                    });
            }
        }

        public IMultipleChoiceQuestionModel AutoReferenceSelectionQuestion
        {
            get
            {
                // The answer items come from the coordinator rather than the yes/no pairs, so the
                // choices are the auto reference options. The title and the question use different
                // help ids.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.HandOffAutoSetup_AutoReference_Title ,
                    Description = Resources.HandOffAutoSetup_AutoReference_Description,
                    Question = Resources.HandsOffAutoSetup_AutoReference_Question,
                    Items = _coordinator.AutoReferenceSelectionKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "handOffAuto_AutoReferenceSelection"
                    },
                    QuestionContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "handOffAuto_AutoModeReference"
                    }
                };
            }
        }

        public IParameterContentModel AnalogInputSetupContent
        {
            get
            {
                var models = _coordinator.AnalogInputSetupModels;
                return _parameterContentModelFactory.Build(models, "Analog Input Setup", string.Empty,
                    new ContextHelpModel
                    {
                        ContextHelpId = "handOffAuto_AnalogInputSetup"
                    });
            }
        }

        public IParameterContentModel FixedReferenceSetupContent
        {
            get
            {
                var models = _coordinator.FixedReferenceSetupModels;
                return _parameterContentModelFactory.Build(models, "Fixed reference setup", string.Empty,
                    new ContextHelpModel
                    {
                        ContextHelpId = "handOffAuto_FixedReferenceSetup"
                    });
            }
        }

        public IParameterContentModel ClosedLoopBACnetSetupContent
        {

            get
            {
                // Any reference type other than ClosedLoopPID or BACnet keeps this empty string,
                // so the block shows no text. For ClosedLoopPID, the block points to the PID tab.
                var description = string.Empty;

                switch (_coordinator.SelectedAutoReference)
                {
                    case AutoModeReferenceType.ClosedLoopPID:
                        description = "See the PID tab for the closed-loop PID configuration.";
                        break;
                    case AutoModeReferenceType.BACnet:
                        description = "See the BACnet tab for the BACnet Building Automation and Control protocol configuration.";
                        break;
                }

                // This uses the overload without models and with a null help model, so the block
                // is text only.
                return _parameterContentModelFactory.Build(string.Empty, description, null);
            }
        }

        public IParameterContentModel AccelerationAndDecelerationSetupContent
        {
            get
            {
                var models = _coordinator.AccelerationAndDecelerationSetupModels;
                // The clamp's value and unit are read on each get. For example, a value of 50 with
                // unit Hz ends the text with "maximum reference of 50 Hz.".
                var maxReferenceClamp = _cachedParameterRepository.Parameter(Fields.MotorSetupTab.ReferenceClampFields.MaxReferenceClamp);

                return _parameterContentModelFactory.Build(models, "Acceleration and Deceleration",
                    $"Select the acceleration and deceleration rate used in the application. The rates are " +
                    $"defined as the number of seconds to reach the maximum reference of {maxReferenceClamp.Value} " +
                    $"{maxReferenceClamp.UnitSymbol}.",
                    new ContextHelpModel
                    {
                        ContextHelpId = "handOffAuto_AccelerationAndDeceleration"
                    });
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to SelectedAutoReference is forwarded. Other coordinator changes raise
            // nothing for this service's properties.
            if (Equals(e.PropertyName, nameof(_coordinator.SelectedAutoReference)))
            {
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupContent));
            }
        }
    }
}
