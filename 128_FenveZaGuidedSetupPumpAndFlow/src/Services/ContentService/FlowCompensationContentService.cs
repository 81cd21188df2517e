using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.FlowCompensation;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using PumpAndFlow = FenveZa.GuidedSetup.PumpAndFlow.Properties.Resources;
using FenveZa.Common.Utils;
using System.ComponentModel;
using System.Windows;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// Flow compensation Content Service
    /// </summary>
    public class FlowCompensationContentService : ContentServiceBase, IFlowCompensationContentService
    {
        private readonly IFlowCompensationCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        private readonly IPointParameterContentModelFactory _pointParameterContentModelFactory;
        /// <summary>
        /// Each diagram parameter is placed on the diagram image at the point keyed by its
        /// FlowCompensationDiagram value. The points are fixed pixel offsets that only fit
        /// FlowCompensationDiagram.png, so moving or resizing that image means updating them here.
        /// </summary>
        private readonly Dictionary<Enum, Point> _diagramPoints = new Dictionary<Enum, Point>
        {
            {FlowCompensationDiagram.CmdqFlowCompensationNoFlowSpeed, new Point(-15.0, 290.0)},
            {FlowCompensationDiagram.CmdqFlowCompensationNoFlowSetpoint, new Point(-270.0, 210.0)},
            {FlowCompensationDiagram.CmdqFlowCompensationWorkingSpeed, new Point(225.0, 72.0)},
            {FlowCompensationDiagram.CmdqFlowCompensationWorkingSetpoint, new Point(275.0, 110.0)},
            {FlowCompensationDiagram.CmdqFlowCompensationCurvePercentage, new Point(305.0, 195.0)}
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCompensationContentService" /> class.
        /// </summary>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        /// <param name="pointParameterContentModelFactory">The point parameter content model factory.</param>
        /// <param name="contentRepository">The content repository.</param>
        public FlowCompensationContentService(IFlowCompensationCoordinator coordinator, IParameterContentModelFactory parameterContentModelFactory, IPointParameterContentModelFactory pointParameterContentModelFactory, IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _pointParameterContentModelFactory = pointParameterContentModelFactory;
            _contentRepository = contentRepository;
            // The service subscribes here and never unsubscribes, so the coordinator holds a
            // reference to this service for as long as the coordinator lives.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Gets the title content.
        /// </summary>
        /// <value>The title content.</value>
        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Properties.Resources.FlowCompensation_Title, Properties.Resources.FlowCompensation_Description, new ContextHelpModel {ContextHelpId = "flowcompensation_FlowCompensation"});

        /// <summary>
        /// Gets the image content.
        /// </summary>
        /// <value>The image content.</value>
        public IImageContentModel ImageContent => new ImageContentModel {ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/FlowCompensationSetupIllustration.png")), HelpId = "flowcompensation_FlowCompensation"};

        /// <summary>
        /// Gets the flow compensation required question.
        /// </summary>
        /// <value>The flow compensation required question.</value>
        public IMultipleChoiceQuestionModel FlowCompensationRequiredQuestion => new MultipleChoiceQuestionModel {Question = "Is Flow Compensation required?", Items = _contentRepository.YesNoQuestionsKeyValuePairs, QuestionContextHelp = new ContextHelpModel {ContextHelpId = "flowcompensation_FlowCompensationQuestion"}};

        /// <summary>
        /// Gets the flow compensation diagram content model.
        /// </summary>
        /// <value>The flow compensation diagram content model.</value>
        public IDiagramContentModel FlowCompensationDiagramContentModel
        {
            // Every read builds a new DiagramContentModel and loads a new BitmapImage, so callers
            // that keep a reference will not see later coordinator changes.
            get
            {
                var parameterModels = _coordinator.DiagramModels;
                // The factory receives both the coordinator's models and the point map. Any model
                // without a matching enum key in _diagramPoints has no position to be drawn at.
                var pointParameterContentModels = _pointParameterContentModelFactory.Build(parameterModels, _diagramPoints);

                return new DiagramContentModel
                {
                    Image = new ImageContentModel { ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/FlowCompensationDiagram.png")) },
                    Parameters = pointParameterContentModels
                };
            }
        }

        /// <summary>
        /// Gets the number of pumps parameter content model.
        /// </summary>
        /// <value>The number of pumps parameter content model.</value>
        public IParameterContentModel NumberOfPumpsParameterContentModel
        {
            get
            {
                var parameterModel = _coordinator.NumberOfPumpsModel;

                // The pump count is wrapped as a one-element array, and the empty title, empty
                // description and null help make this an unlabelled field with no context help.
                return _parameterContentModelFactory.Build(new[] { parameterModel }, "", "", null);
            }
        }

        /// <summary>
        /// Handles the coordinator's property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to NumberOfPumpsModel is forwarded. Changes to DiagramModels raise
            // nothing, so bindings to the diagram content keep the model they first read.
            if (Equals(e.PropertyName, nameof(IFlowCompensationCoordinator.NumberOfPumpsModel)))
            {
                // The getter rebuilds its content model on every read, so raising the event makes
                // bound views fetch a fresh model built from the coordinator's new
                // NumberOfPumpsModel.
                RaisePropertyChanged(nameof(NumberOfPumpsParameterContentModel));
            }
        }
    }
}
