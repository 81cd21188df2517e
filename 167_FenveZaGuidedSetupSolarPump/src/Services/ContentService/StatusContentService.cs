/*
 * Supplies the status tab's display content as parameter content models. Each getter pairs either
 * a localized title resource or a collection read from the status coordinator with a context help
 * id, and hands them to the parameter content model factory. Title getters pass a resource string,
 * a null second argument and a help model; content getters pass the coordinator's current models
 * by named arguments. The constructor subscribes to the coordinator's PropertyChanged, and the
 * handler turns two coordinator property names into this service's getter names so bound views
 * read them again. No getter caches anything: every read calls the factory again.
 */
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.ContextHelp;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// Reads from the coordinator on each property access rather than copying its data, so the
    /// coordinator passed to the constructor remains the source of every displayed value.
    /// </summary>
    public sealed class StatusContentService
        : ContentServiceBase, IStatusContentService
    {

        #region Private readonly fields

        /// <summary>
        /// Builds every model this service returns; title getters and content getters call it with
        /// different argument shapes.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Source of the indication model collections, and of the change notifications that the
        /// handler below forwards.
        /// </summary>
        private readonly IStatusCoordinator _coordinator;

        #endregion

        #region Constructor

        public StatusContentService(IStatusCoordinator coordinator, IParameterContentModelFactory parameterContentModelFactory)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;

            // Removing before adding leaves at most one subscription of this instance's handler,
            // since removing a handler that is not attached does nothing. The coordinator's event
            // list also keeps a reference to this service for as long as the subscription stays.
            _coordinator.PropertyChanged -= _coordinator_PropertyChanged;
            _coordinator.PropertyChanged += _coordinator_PropertyChanged;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps coordinator property names to the names of the getters here that read them. For
        /// example, a change of StatusBigDisplayIndicationContentModels raises
        /// StatusBigDisplayIndicationContent, whose getter then calls the factory with the new
        /// collection. Only these two names are forwarded; any other coordinator change raises
        /// nothing here. The names are plain strings, so renaming a property on either side breaks
        /// the link without a compile error.
        /// </summary>
        void _coordinator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StatusBigDisplayIndicationContentModels":
                    RaisePropertyChanged("StatusBigDisplayIndicationContent");
                    break;
                case "PumpWordIndicationContentModels":
                    RaisePropertyChanged("PumpWordIndicationContent");
                    break;
            }
        }

        #endregion

        #region Getters for content

        /// <summary>
        /// Title-only model built from a resource string, a null second argument and a help id. The
        /// tab-level ids here start with tab-, while section ids start with Status-.
        /// </summary>
        public IParameterContentModel TitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusIndicationMainTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "tab-Status" });
            }
        }

        public IParameterContentModel StatusMainOperationValuesTitle
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusMainOperationValuesTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "tab-MainStatus" });
            }
        }

        public IParameterContentModel StatusBigDisplayIndicationContent
        {
            get
            {
                // Read from the coordinator on each access; the handler above forwards this
                // collection's change under this getter's name.
                var content = _coordinator.StatusBigDisplayIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-MainStatus" });
            }
        }

        public IParameterContentModel CommandIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusCommandIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-CommandIndication" });
            }
        }

        /// <summary>
        /// Uses the same help id as the command indication title, so the section header and its
        /// content point to one help topic.
        /// </summary>
        public IParameterContentModel StatusCommandIndicationContent
        {
            get
            {
                var content = _coordinator.StatusCommandIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-CommandIndication" });
            }
        }

        public IParameterContentModel OperationalIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusOperationIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-OperationalIndication" });
            }
        }

        public IParameterContentModel StatusOperationalIndicationContent
        {
            get
            {
                var content = _coordinator.StatusOperationalIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-OperationalIndication" });
            }
        }

        public IParameterContentModel StoppedIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusStoppedIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-StoppedIndication" });
            }
        }

        public IParameterContentModel StatusStoppedIndicationContent
        {
            get
            {
                var content = _coordinator.StatusStoppedIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-StoppedIndication" });
            }
        }

        public IParameterContentModel IOIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusIOIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-IOIndication" });
            }
        }

        /// <summary>
        /// The digital and analog I/O getters share the I/O section's help id with its title
        /// getter.
        /// </summary>
        public IParameterContentModel StatusIODigitalIndicationContent
        {
            get
            {
                var content = _coordinator.StatusIODigitalIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-IOIndication" });
            }
        }

        public IParameterContentModel StatusIOAnalogIndicationContent
        {
            get
            {
                var content = _coordinator.StatusIOAnalogIndicationContentModels;
                return _parameterContentModelFactory.Build(content,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-IOIndication" });
            }
        }

        public IParameterContentModel PumpWordIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusWordIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-PumpControlStatusAndAlarmWords" });
            }
        }

        /// <summary>
        /// Unlike the earlier content getters, this one passes a title through the named title
        /// argument. It is the same resource as PumpWordIndicationTitleContent, and the handler
        /// forwards the coordinator's change for this collection.
        /// </summary>
        public IParameterContentModel PumpWordIndicationContent
        {
            get
            {
                var content = _coordinator.PumpWordIndicationContentModels;
                return _parameterContentModelFactory.Build(content, title: Resources.StatusWordIndicationTitle,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-PumpControlStatusAndAlarmWords" });
            }
        }

        /// <summary>
        /// Carries its own title through the title argument instead of having a separate title
        /// getter.
        /// </summary>
        public IParameterContentModel PumpPIDIndicationContent
        {
            get
            {
                var content = _coordinator.PumpPIDIndicationContentModels;
                return _parameterContentModelFactory.Build(content, title: Resources.StatusPumpPIDIndicationTitle,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-PumpPID" });
            }
        }

        public IParameterContentModel FlowAndVolumeIndicationContent
        {
            get
            {
                var content = _coordinator.FlowAndVolumeIndicationContentModels;
                return _parameterContentModelFactory.Build(content, title: Resources.StatusFlowAndVolumeIndicationTitle,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-FlowAndVolume" });
            }
        }

        /// <summary>
        /// Builds the digital flow-and-volume models with the same title resource and help id as
        /// the getter above, but from a separate coordinator collection.
        /// </summary>
        public IParameterContentModel FlowAndVolumeIndicationDigitalContent
        {
            get
            {
                var content = _coordinator.FlowAndVolumeIndicationDigitalContentModels;
                return _parameterContentModelFactory.Build(content, title: Resources.StatusFlowAndVolumeIndicationTitle,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-FlowAndVolume" });
            }
        }

        public IParameterContentModel MiscellaneousFeaturesIndicationTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.StatusMiscIndicationTitle,
                    null,
                    new ContextHelpModel() { ContextHelpId = "Status-MiscellaneousFeatures" });
            }
        }

        /// <summary>
        /// The title resource and help id match the title getter above, so the section header and
        /// its content point to the same help topic.
        /// </summary>
        public IParameterContentModel MiscellaneousFeaturesIndicationContent
        {
            get
            {
                var content = _coordinator.MiscellaneousFeaturesIndicationContentModels;
                return _parameterContentModelFactory.Build(content, title: Resources.StatusMiscIndicationTitle,
                    contextHelp: new ContextHelpModel() { ContextHelpId = "Status-MiscellaneousFeatures" });
            }
        }

        #endregion
    }
}
