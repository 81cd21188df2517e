/*
 * Builds the display content for the cascade setup step: a title, a wiring diagram, leader and
 * assist IO sections, wake-and-sleep settings and monitoring sections. The parameter lists come
 * from the cascade coordinator, and the two content factories wrap them with resource texts and
 * context-help ids. Each property builds a new model every time it is read, so callers get the
 * coordinator's models as they are at that moment. The diagram path is fixed once in the
 * constructor from the device classifier. Only the two IO sections have the "tab-Cascade" help
 * prefix applied to their items before they are built.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.Common.Utils;
using System.Windows.Media.Imaging;
using System.Collections.Generic;


namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public sealed class CascadeContentService : ContentServiceBase, ICascadeContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly ICascadeCoordinator _coordinator;
        /// <summary>
        /// Serves as the help id of the main title and as the prefix stamped onto each IO parameter
        /// model.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-Cascade";
        /// <summary>
        /// Set once at construction and reused on every read of the image content, so it stays
        /// fixed for the life of the service.
        /// </summary>
        private readonly string _pathToImage;

        public CascadeContentService(
            ICascadeCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IConnectDevice connectDevice)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            // The classifier is matched against two values: a match on either selects the standard
            // diagram asset, and any other classifier gets the UniM variant.
            _pathToImage = connectDevice.Classifier.IsOneOf(new[] { 265, 264 }) ?
                                           "/Assets/CascadeWiringDiagram.png" :
                                           "/Assets/CascadeWiringDiagramUniM.png";
        }

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.CascadeMainTitle,
            Resources.CascadeMainDescription,
            new ContextHelpModel { ContextHelpId = _helpContextPrefix });

        /// <summary>
        /// A new BitmapImage is created from an assembly-relative pack URI on each read; the title
        /// and description are empty, so the image and its help id carry the section.
        /// </summary>
        public IImageContentModel CascadeWiringImageContent => new ImageContentModel
        {
            Title = string.Empty,
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(_pathToImage)),
            Description = String.Empty,
            HelpId = "Cascade-CascadeAssistControlIO"
        };

        public IIoParameterContentModel CascadeLeaderControlIOContent
        {
            get
            {
                // ToList enumerates the coordinator's sequence once, and that same list goes to
                // the prefix helper and then to the factory, so both work on the same items.
                List<IIoParameterModel> ioModels = _coordinator.CascadeLeaderControlIOContentModels.ToList();
                // The prefix is applied before Build so the built section holds models that
                // already carry it.
                ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);

                return _ioParameterContentModelFactory.Build(
                    ioModels,
                    Resources.CascadeLeaderControlIOTitle,
                    Resources.CascadeLeaderControlIODescription,
                    new ContextHelpModel{ContextHelpId = "Cascade-CascadeLeaderControlIO"});
            }
        }

        public IIoParameterContentModel CascadeAssistControlIOContent
        {
            get
            {
                List<IIoParameterModel> ioModels = _coordinator.CascadeAssistControlIOContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);
                
                return _ioParameterContentModelFactory.Build(
                    ioModels,
                    Resources.CascadeAssistControlIOTitle,
                    Resources.CascadeAssistControlIODescription,
                    new ContextHelpModel { ContextHelpId = "Cascade-CascadeAssistControlIO" });
            }
        }

        public IParameterContentModel CascadeAssistWakeAndSleepContent
        {
            get
            {
                // These models go to the factory unchanged, with no prefix step, unlike the IO
                // sections.
                var parameterModels = _coordinator.CascadeAssistWakeAndSleepContentModels;
                return _parameterContentModelFactory.Build(
                    parameterModels,
                    Resources.CascadeAssistWakeAndSleepTitle,
                    Resources.CascadeWakeAndSleepDescription,
                    new ContextHelpModel { ContextHelpId = "Cascade-CascadeAssistWakeAndSleep" });
            }
        }

        /// <summary>
        /// Uses the three-argument overload with a null description, so only the heading text is
        /// supplied.
        /// </summary>
        public IParameterContentModel MonitoringTitleContent => _parameterContentModelFactory.Build(
            Resources.MonitoringTitle,
            null,
            new ContextHelpModel { ContextHelpId = "Cascade-CascadeMonitoring" });
        
        /// <summary>
        /// A null title with only the message text; it shares its help id with the monitoring title
        /// and content.
        /// </summary>
        public IParameterContentModel MonitoringNotRequiredContent => _parameterContentModelFactory.Build(
            null,
            Resources.MonitoringNotRequiredMessage,
            new ContextHelpModel { ContextHelpId = "Cascade-CascadeMonitoring" });

        public IParameterContentModel CascadeMonitoringContent
        {
            get
            {
                var parameterModels = _coordinator.CascadeMonitoringContentModels;
                // The null title leaves the heading to MonitoringTitleContent; only the shared
                // monitoring description is supplied here.
                return _parameterContentModelFactory.Build(
                    parameterModels,
                    null,
                    Resources.MonitoringDescription,
                    new ContextHelpModel { ContextHelpId = "Cascade-CascadeMonitoring" });
            }
        }
    }
}
