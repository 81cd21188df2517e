/*
 * Builds the display content for the flow compensation setup page: a title, an illustration, a
 * yes/no question, a diagram of parameters placed at fixed points, and a number-of-pumps
 * parameter. Each getter builds a new content object on every read from the coordinator's current
 * models, the shared factories and the content repository. The coordinator is subscribed to when
 * the service is built, and only its "NumberOfPumpsModel" change is relayed, as a change of
 * "NumberOfPumpsParameterContentModel", so that bindings read that getter again and get a rebuilt
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Fields.F600.FlowCompensation;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models;
using FenveZa.Common.Utils;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public class FlowCompensationContentService : ContentServiceBase, IFlowCompensationContentService
    {
        private readonly IFlowCompensationCoordinator _coordinator;
        private readonly Factories.IParameterContentModelFactory _parameterContentModelFactory;
        private readonly Factories.IPointParameterContentModelFactory _pointParameterContentModelFactory;
        private readonly Repositories.IContentRepository _contentRepository;

        /// <summary>
        /// Positions on the diagram image for the five flow compensation diagram fields, keyed by
        /// enum value and passed with the coordinator's diagram models to the point parameter
        /// factory. Coordinates can be negative, for example (-270, 210) for the no-flow setpoint,
        /// so they are offsets in whatever frame the factory uses rather than pixels inside the
        /// image.
        /// </summary>
        private readonly Dictionary<Enum, Point> _diagramPoints = new Dictionary
        <Enum, Point>
        {
            {
                RENLEZA.Aoi.Fields.F600.FlowCompensation.FlowCompensationDiagram.
                    CmdqFlowCompensationNoFlowSpeed,
                new Point(-15, 290)
            },
            {
                RENLEZA.Aoi.Fields.F600.FlowCompensation.FlowCompensationDiagram.
                    CmdqFlowCompensationNoFlowSetpoint,
                new Point(-270, 210)
            },
            {
                RENLEZA.Aoi.Fields.F600.FlowCompensation.FlowCompensationDiagram.
                    CmdqFlowCompensationWorkingSpeed,
                new Point(225, 72)
            },
            {
                RENLEZA.Aoi.Fields.F600.FlowCompensation.FlowCompensationDiagram.
                    CmdqFlowCompensationWorkingSetpoint,
                new Point(275, 110)
            },
            {
                RENLEZA.Aoi.Fields.F600.FlowCompensation.FlowCompensationDiagram.
                    CmdqFlowCompensationCurvePercentage,
                new Point(305, 195)
            }
        };

        public FlowCompensationContentService(IFlowCompensationCoordinator coordinator,
            Factories.IParameterContentModelFactory parameterContentModelFactory,
            Factories.IPointParameterContentModelFactory pointParameterContentModelFactory,
            Repositories.IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _pointParameterContentModelFactory = pointParameterContentModelFactory;
            _contentRepository = contentRepository;
            // The subscription is made here, after the fields are set, so the handler can raise
            // notifications as soon as the coordinator reports a change.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        public IParameterContentModel TitleContent
        {
            get
            {
                // This overload takes only a title, a description and help, with no parameter
                // models, so the title block carries no editable values.
                return
                    _parameterContentModelFactory.Build(Properties.Resources.FlowCompensation_Title,
                        Properties.Resources.FlowCompensation_Description,
                        new ContextHelpModel
                        {
                            ContextHelpId = "flowcompensation_FlowCompensation"
                        });
            }
        }

        public IImageContentModel ImageContent
        {
            get
            {
                return new ImageContentModel
                {
                    ImageDiagram =
                        new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(
                            "/Assets/FlowCompensationSetupIllustration.png")),
                    HelpId = "flowcompensation_FlowCompensation"
                };
            }
        }

        public IMultipleChoiceQuestionModel FlowCompensationRequiredQuestion
        {
            get
            {
                // Items comes from the repository's shared yes/no pairs, so the answers match the
                // other yes/no questions that use the same property.
                return new MultipleChoiceQuestionModel
                {
                    Question = "Is Flow Compensation required?",
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "flowcompensation_FlowCompensationQuestion"
                    }
                };
            }
        }

        public IDiagramContentModel FlowCompensationDiagramContentModel
        {
            get
            {
                // The diagram models are read on each access, so every read places the
                // coordinator's current models rather than a cached set.
                IEnumerable<IParameterModel> parameterModels = _coordinator.DiagramModels;
                IEnumerable<IPointParameterContentModel> pointParameterContentModels =
                    _pointParameterContentModelFactory.Build(parameterModels, _diagramPoints);

                // The same image holds the parameters positioned by the points from
                // _diagramPoints; moving the artwork means changing those points as well.
                return new DiagramContentModel
                {
                    Image =
                        new ImageContentModel
                        {
                            ImageDiagram =
                                new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(
                                    "/Assets/FlowCompensationDiagram.png"))
                        },
                    Parameters = pointParameterContentModels
                };
            }
        }

        public IParameterContentModel NumberOfPumpsParameterContentModel
        {
            get
            {
                IParameterModel parameterModel = _coordinator.NumberOfPumpsModel;

                // The single model is wrapped in a one-element array to fit the overload that
                // takes a sequence, with empty title and description and no context help.
                return _parameterContentModelFactory.Build(new[] {parameterModel}, "", "", null);
            }
        }

        #region Event Handlers

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The static Equals compares the strings by value, so a null PropertyName, which some
            // senders use for "all properties changed", does not match and is not relayed.
            if (Equals(e.PropertyName, "NumberOfPumpsModel"))
            {
                RaisePropertyChanged("NumberOfPumpsParameterContentModel");
            }
        }

        #endregion Event Handlers
    }
}
