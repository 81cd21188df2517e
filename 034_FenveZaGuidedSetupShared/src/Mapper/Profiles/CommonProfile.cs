/*
 * Maps guided-setup domain models (parameters, I/O parameters, content pages, questions, images,
 * diagrams, option modules) onto view-model interfaces. Most view models are built in two hops:
 * the model is mapped by name convention onto the view model's Builder, and a Builder-to-interface
 * map calls Build(). A third map from model straight to interface runs both hops through the
 * resolution context's mapper, so callers can ask for the interface directly. Parameter and I/O
 * parameter view models are built by hand, and a list of IParameter is handed to a separate type
 * converter.
 */
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.GuidedSetup.Shared.ViewModels.OptionModule;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Mapper.Profiles
{
    /// <summary>
    /// AutoMapper profile; its maps take effect once the profile is added to a mapper
    /// configuration.
    /// </summary>
    public class CommonProfile : Profile
    {
        public CommonProfile()
        {
            // A whole parameter list is converted as one unit by the named converter rather than
            // element by element through the maps here.
            this.CreateMap<IList<IParameter>, IEnumerable<IParameterInformationViewModel>>()
                .ConvertUsing<Mapper.TypeConverters.Parameter_ParamInfomationViewModel_TypeConverter>();

            // ConvertUsing means AutoMapper maps no members here; the result is whatever
            // ParameterModel_ViewModel returns.
            this.CreateMap<IParameterModel, IParameterViewModel>()
                .ConvertUsing(s => ParameterModel_ViewModel(s));

            this.CreateMap<IIoParameterModel, IIoParameterViewModel>()
                .ConvertUsing(s => IoParameterModel_ViewModel(s));

            // No member options are given, so the Builder is filled from source members whose
            // names match its own.
            this.CreateMap<IParameterContentModel, ParameterContentViewModel.Builder>();

            this.CreateMap<ParameterContentViewModel.Builder, IParameterContentViewModel>()
                .ConvertUsing(x => x.Build());

            // The result depends on both maps above: changing the Builder map or Build() changes
            // what this map returns.
            this.CreateMap<IParameterContentModel, IParameterContentViewModel>()
                .ConstructUsing(ParameterContentModel_ViewModel);


            // Wouldn't have thought this would be necessary, but the AutoMapper extension methods do have issues with mapping
            // IEnumerable to a single result, so it's a workaround.
            this.CreateMap<IParameterModel, ParameterContentViewModel.Builder>()
                .ForMember(d => d.Parameters, o => o.MapFrom(s => new[] { s }))
                .ForAllOtherMembers(o => o.Ignore());
            // Both source shapes end in the Parameters collection: a single model becomes a
            // one-element array, and a sequence of three models gives three entries. Every other
            // Builder member is ignored, so it keeps the value the Builder starts with.
            this.CreateMap<IEnumerable<IParameterModel>, ParameterContentViewModel.Builder>()
                .ForMember(d => d.Parameters, o => o.MapFrom(s => s))
                .ForAllOtherMembers(o => o.Ignore());

            // Resolves through the single-model Builder map above, then Build().
            this.CreateMap<IParameterModel, IParameterContentViewModel>()
                .ConstructUsing(ParameterModel_ParameterContentViewModel);

            // Same route as the single-model map, using the sequence Builder map instead.
            this.CreateMap<IEnumerable<IParameterModel>, IParameterContentViewModel>()
                .ConstructUsing(ParameterModelEnumerable_ParameterContentViewModel);

            // I/O content follows the same model, Builder, Build() pattern.
            this.CreateMap<IIoParameterContentModel, IoParameterContentViewModel.Builder>();

            this.CreateMap<IoParameterContentViewModel.Builder, IIoParameterContentViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IIoParameterContentModel, IIoParameterContentViewModel>()
                .ConstructUsing(IoParameterContentModel_ViewModel);


            this.CreateMap<IMultipleChoiceQuestionModel, MultipleChoiceQuestionViewModel.Builder>();

            this.CreateMap<MultipleChoiceQuestionViewModel.Builder, IMultipleChoiceQuestionViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IMultipleChoiceQuestionModel, IMultipleChoiceQuestionViewModel>()
                .ConstructUsing(MultipleChoiceQuestionModel_ViewModel);

            this.CreateMap<IImageContentModel, ImageContentViewModel.Builder>();

            this.CreateMap<ImageContentViewModel.Builder, IImageContentViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IImageContentModel, IImageContentViewModel>()
                .ConstructUsing(ImageContentModel_ViewModel);

            // The same source type also maps to ParameterContentViewModel.Builder; which map runs
            // is decided by the destination type the caller requests.
            this.CreateMap<IParameterContentModel, ParameterInformationContentViewModel.Builder>();

            this.CreateMap<ParameterInformationContentViewModel.Builder, IParameterInformationContentViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IParameterContentModel, IParameterInformationContentViewModel>()
                .ConstructUsing(ParameterContentModel_ParameterInformationContentViewModel);

            this.CreateMap<IPointParameterContentModel, PointParameterContentViewModel.Builder>();

            this.CreateMap<PointParameterContentViewModel.Builder, IPointParameterContentViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IPointParameterContentModel, IPointParameterContentViewModel>()
                .ConstructUsing(ParameterPointContentModel_ViewModel);

            // The view model is created by passing it the whole source model rather than through a
            // Builder.
            this.CreateMap<IOptionModuleSelectorWithReasonModel, IOptionModuleWithSelectionReasonViewModel>()
               .ConstructUsing(s => new OptionModuleWithSelectionReasonViewModel(s));

            this.CreateMap<IOptionModuleSelectorModel, IOptionModuleViewModel>()
                .ConstructUsing(s => new OptionModuleViewModel(s));

            // Number and ParameterNumber differ in name, so this member needs an explicit mapping;
            // the others match by convention.
            this.CreateMap<IParameter, ParameterInformationViewModel.Builder>()
                .ForMember(dest => dest.ParameterNumber, opt => opt.MapFrom(src => src.Number));

            this.CreateMap<ParameterInformationViewModel.Builder, IParameterInformationViewModel>()
                .ConvertUsing(x => x.Build());

            // Goes through the Builder map at the renamed member, then Build().
            this.CreateMap<IParameter, IParameterInformationViewModel>()
                .ConstructUsing(Parameter_ParameterInformationModel);

            // Diagram content uses the same two-hop pattern as the other content types.
            this.CreateMap<IDiagramContentModel, DiagramContentViewModel.Builder>();

            this.CreateMap<DiagramContentViewModel.Builder, IDiagramContentViewModel>()
                .ConvertUsing(x => x.Build());

            this.CreateMap<IDiagramContentModel, IDiagramContentViewModel>()
                .ConstructUsing(DiagramContentModel_ViewModel);
        }

        #region Custom mappings

        /// <summary>
        /// Has the (source, context) shape ConstructUsing accepts; it calls back into the
        /// configured mapper so that the maps registered above do the work.
        /// </summary>
        private IIoParameterContentViewModel IoParameterContentModel_ViewModel(IIoParameterContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<IoParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IIoParameterContentViewModel>(builder);
        }

        private IParameterViewModel ParameterModel_ViewModel(IParameterModel source)
        {
            // The same source object is assigned to both ParameterModel and ContextHelp, so the
            // model also serves as the view model's context-help provider.
            var builder = new ParameterViewModel.Builder()
            {
                ParameterModel = source,
                ContextHelp = source
            };

            return builder.Build();
        }

        private IIoParameterViewModel IoParameterModel_ViewModel(IIoParameterModel source)
        {
            // As with plain parameters, the I/O model is also passed in as the context help.
            var builder = new IoParameterViewModel.Builder()
            {
                IoParameterModel = source,
                ContextHelp = source,
            };

            return builder.Build();
        }

        /// <summary>
        /// Builder map for point content first, then the Builder-to-interface map that calls
        /// Build().
        /// </summary>
        private IPointParameterContentViewModel ParameterPointContentModel_ViewModel(IPointParameterContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<PointParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IPointParameterContentViewModel>(builder);
        }

        private IDiagramContentViewModel DiagramContentModel_ViewModel(IDiagramContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<DiagramContentViewModel.Builder>(source);
            return context.Mapper.Map<IDiagramContentViewModel>(builder);
        }

        private IImageContentViewModel ImageContentModel_ViewModel(IImageContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ImageContentViewModel.Builder>(source);
            return context.Mapper.Map<IImageContentViewModel>(builder);
        }

        /// <summary>
        /// Two steps: the question model is mapped to its Builder, and the Builder is then mapped
        /// to the interface, which calls Build().
        /// </summary>
        private IMultipleChoiceQuestionViewModel MultipleChoiceQuestionModel_ViewModel(IMultipleChoiceQuestionModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<MultipleChoiceQuestionViewModel.Builder>(source);
            return context.Mapper.Map<IMultipleChoiceQuestionViewModel>(builder);
        }

        /// <summary>
        /// Any member the convention map leaves unset on the Builder stays unset in the built view
        /// model.
        /// </summary>
        private IParameterContentViewModel ParameterContentModel_ViewModel(IParameterContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Relies on the Builder map that wraps a single model into Parameters.
        /// </summary>
        private IParameterContentViewModel ParameterModel_ParameterContentViewModel(IParameterModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Relies on the Builder map that copies the whole sequence into Parameters; an empty
        /// sequence gives an empty Parameters.
        /// </summary>
        private IParameterContentViewModel ParameterModelEnumerable_ParameterContentViewModel(IEnumerable<IParameterModel> source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Uses the information Builder, not ParameterContentViewModel.Builder, even though the
        /// source type is the same.
        /// </summary>
        private IParameterInformationContentViewModel ParameterContentModel_ParameterInformationContentViewModel(IParameterContentModel source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ParameterInformationContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterInformationContentViewModel>(builder);
        }

        /// <summary>
        /// The Builder map supplies ParameterNumber from Number before Build() runs.
        /// </summary>
        private IParameterInformationViewModel Parameter_ParameterInformationModel(IParameter source, ResolutionContext context)
        {
            var builder = context.Mapper.Map<ParameterInformationViewModel.Builder>(source);
            return context.Mapper.Map<IParameterInformationViewModel>(builder);
        }

        #endregion Custom mappings
    }
}
