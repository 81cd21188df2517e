/*
 * Gives each page service four ways to build content, all tagged with the one help prefix handed
 * to the constructor. Build and BuildIo copy the models into a list, pass that list to the help
 * prefix helper and then to the matching factory. Question makes a yes or no question, and Help
 * makes the help topic model that every other call attaches.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// What the page content services share: parameter and IO content stamped with the page's help prefix, yes/no
    /// questions, and the page's help topic. Every call builds a new model.
    /// </summary>
    public abstract class PageContentServiceBase : ContentServiceBase
    {
        /// <summary>
        /// Protected so that subclasses can build headings that have no parameter models.
        /// </summary>
        protected readonly IParameterContentModelFactory ParameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Used both as the ContextHelpId of every help model and as the prefix given to the
        /// models.
        /// </summary>
        private readonly string _helpContextPrefix;

        protected PageContentServiceBase(string helpContextPrefix,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _helpContextPrefix = helpContextPrefix;
            ParameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        protected IParameterContentModel Build(IEnumerable<IParameterModel> models, string title = "", string description = "")
        {
            // ToList enumerates the sequence once, so the helper and the factory work on the same
            // items; a null sequence throws here.
            var parameterModels = models.ToList();
            ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
            return ParameterContentModelFactory.Build(parameterModels, title, description, Help());
        }

        protected IIoParameterContentModel BuildIo(IEnumerable<IIoParameterModel> models, string title = "", string description = "")
        {
            var ioModels = models.ToList();
            ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);
            return _ioParameterContentModelFactory.Build(ioModels, title, description, Help());
        }

        /// <summary>
        /// Each question gets two separate help models, one for its title and one for its question
        /// text, both carrying the page's prefix.
        /// </summary>
        protected IMultipleChoiceQuestionModel Question(string question, string title = "", string description = "") => new MultipleChoiceQuestionModel
        {
            Title = title,
            Description = description,
            Question = question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = Help(),
            QuestionContextHelp = Help()
        };

        /// <summary>
        /// Returns a new model on each call, so no two pieces of content share one instance.
        /// </summary>
        protected ContextHelpModel Help() => new ContextHelpModel { ContextHelpId = _helpContextPrefix };
    }
}
