/*
 * Registers AutoMapper conversions from parameter, content and option-module models to their view
 * models. Most content kinds follow one two-step pattern: a convention map fills the view model's
 * Builder from the model, and a second map calls Build() on that Builder. A third map, from model
 * to view-model interface, uses a private helper that runs both steps through context.Mapper.
 * Callers map a model straight to the interface and never see the Builder. Parameter and IO
 * parameter models are built directly, and option-module view models wrap their source through a
 * constructor.
 */
using AutoMapper;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Models.OptionModule;
using RENLEZA.Aoi.Models.Units;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;
using RENLEZA.Aoi.ViewModels.Io;
using RENLEZA.Aoi.ViewModels.OptionModule;
using RENLEZA.Aoi.ViewModels.OptionModule.PlcCm;
using RENLEZA.Aoi.ViewModels.OptionModule.WithReason;
using RENLEZA.Aoi.ViewModels.Parameter;
using RENLEZA.Aoi.ViewModels.Units;
using FenveZa.Parameters;
using System.Collections.Generic;

namespace RENLEZA.Aoi.Mapper.Profiles
{
    public class CommonProfile : Profile
    {
        public CommonProfile()
        {
            // From IParameter to IParameterInformationViewModel
            CreateMap<IList<IParameter>, IEnumerable<IParameterInformationViewModel>>()
                .ConvertUsing<TypeConverters.Parameter_ParamInfomationViewModel_TypeConverter>();

            // The same source object fills both ParameterModel and ContextHelp, so the model must
            // also serve as the Builder's context-help type. The destination argument d is
            // ignored, and a new view model is built every time.
            CreateMap<IParameterModel, IParameterViewModel>().ConvertUsing((s, d) => ParameterModel_ViewModel(s));
            // Same approach as the parameter map above, applied to IO parameter models.
            CreateMap<IIoParameterModel, IIoParameterViewModel>().ConvertUsing((s, d) => IoParameterModel_ViewModel(s));

            // Convention map that fills Builder members from source members of the same name. It
            // is the first step run by ParameterContentModel_ViewModel.
            CreateMap<IParameterContentModel, ParameterContentViewModel.Builder>();
            // Second step, in which Build() turns the filled Builder into the view model, so
            // mapping to the interface never needs the concrete class.
            CreateMap<ParameterContentViewModel.Builder, IParameterContentViewModel>().ConvertUsing(x => x.Build());
            // Entry point for content models. The helper chains the two maps above through the
            // resolution context, so both steps run inside the same mapping operation.
            CreateMap<IParameterContentModel, IParameterContentViewModel>().ConstructUsing(ParameterContentModel_ViewModel);

            // A single parameter model becomes a one-element Parameters list. Every other Builder
            // member is ignored, so it keeps the value the Builder starts with and configuration
            // validation does not report it as unmapped.
            CreateMap<IParameterModel, ParameterContentViewModel.Builder>()
                .ForMember(d => d.Parameters, o => o.MapFrom(s => new[] { s }))
                .ForAllOtherMembers(o => o.Ignore());

            // For a sequence of parameter models, the sequence itself becomes Parameters; for
            // example, three models give a Builder holding those three and nothing else.
            CreateMap<IEnumerable<IParameterModel>, ParameterContentViewModel.Builder>()
                .ForMember(d => d.Parameters, o => o.MapFrom(s => s))
                .ForAllOtherMembers(o => o.Ignore());

            // These maps let a single parameter model or a sequence of them be shown as parameter
            // content, reusing the Builder-to-view-model map registered earlier.
            CreateMap<IParameterModel, IParameterContentViewModel>().ConstructUsing(ParameterModel_ParameterContentViewModel);
            CreateMap<IEnumerable<IParameterModel>, IParameterContentViewModel>().ConstructUsing(ParameterModelEnumerable_ParameterContentViewModel);

            CreateMap<IIoParameterContentModel, IoParameterContentViewModel.Builder>();
            CreateMap<IoParameterContentViewModel.Builder, IIoParameterContentViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IIoParameterContentModel, IIoParameterContentViewModel>().ConstructUsing(IoParameterContentModel_ViewModel);

            CreateMap<IMultipleChoiceQuestionModel, MultipleChoiceQuestionViewModel.Builder>();
            CreateMap<MultipleChoiceQuestionViewModel.Builder, IMultipleChoiceQuestionViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IMultipleChoiceQuestionModel, IMultipleChoiceQuestionViewModel>().ConstructUsing(MultipleChoiceQuestionModel_ViewModel);

            CreateMap<IUserUnitSelectionModel, UserUnitSelectionViewModel.Builder>();
            CreateMap<UserUnitSelectionViewModel.Builder, IUserUnitSelectionViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IUserUnitSelectionModel, IUserUnitSelectionViewModel>().ConstructUsing(UserUnitSelectionModel_ViewModel);

            CreateMap<IImageContentModel, ImageContentViewModel.Builder>();
            CreateMap<ImageContentViewModel.Builder, IImageContentViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IImageContentModel, IImageContentViewModel>().ConstructUsing(ImageContentModel_ViewModel);

            // IParameterContentModel also maps to ParameterContentViewModel.Builder above. The
            // requested destination type decides which Builder is filled, so the same model can
            // feed both view models.
            CreateMap<IParameterContentModel, ParameterInformationContentViewModel.Builder>();
            CreateMap<ParameterInformationContentViewModel.Builder, IParameterInformationContentViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IParameterContentModel, IParameterInformationContentViewModel>().ConstructUsing(ParameterContentModel_ParameterInformationContentViewModel);

            CreateMap<IPointParameterContentModel, PointParameterContentViewModel.Builder>();
            CreateMap<PointParameterContentViewModel.Builder, IPointParameterContentViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IPointParameterContentModel, IPointParameterContentViewModel>().ConstructUsing(ParameterPointContentModel_ViewModel);

            // Option-module view models take the whole source in their constructor instead of
            // going through a Builder.
            CreateMap<IOptionModuleSelectorWithReasonModel, IOptionModuleWithSelectionReasonViewModel>()
                .ConstructUsing(s => new OptionModuleWithSelectionReasonViewModel(s));

            CreateMap<IOptionModuleWithPrimarySelectionSelectorModel, IOptionModuleWithPrimarySelectionViewModel>()
                .ConstructUsing(s => new OptionModuleWithPrimarySelectionViewModel(s));

            CreateMap<IOptionModuleSelectorModel, IOptionModuleViewModel>()
                .ConstructUsing(s => new OptionModuleViewModel(s));
                                    
            // Only ParameterNumber needs an explicit source because the model calls it Number.
            // Other Builder members are matched by name.
            CreateMap<IParameter, ParameterInformationViewModel.Builder>()
                .ForMember(dest => dest.ParameterNumber, opt => opt.MapFrom(src => src.Number));

            CreateMap<ParameterInformationViewModel.Builder, IParameterInformationViewModel>().ConvertUsing(x => x.Build());

            // The helper chains the Builder map and the Build() map just above.
            CreateMap<IParameter, IParameterInformationViewModel>().ConstructUsing(Parameter_ParameterInformationModel);

            CreateMap<IDiagramContentModel, DiagramContentViewModel.Builder>();
            CreateMap<DiagramContentViewModel.Builder, IDiagramContentViewModel>().ConvertUsing(x => x.Build());
            CreateMap<IDiagramContentModel, IDiagramContentViewModel>().ConstructUsing(DiagramContentModel_ViewModel);
        }
        /// <summary>
        /// Each helper below has the same shape: map the source to its Builder, then map that
        /// Builder to the interface, which calls Build(). Using context.Mapper keeps both steps
        /// inside the current mapping operation and its registered maps.
        /// </summary>
        private IIoParameterContentViewModel IoParameterContentModel_ViewModel(IIoParameterContentModel source, ResolutionContext context)
        {
            IoParameterContentViewModel.Builder builder = context.Mapper.Map<IoParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IIoParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Constructs the view model directly without the mapper, so it takes no ResolutionContext
        /// and fits the ConvertUsing lambda in the constructor.
        /// </summary>
        private IParameterViewModel ParameterModel_ViewModel(IParameterModel source)
        {
            return new ParameterViewModel.Builder
            {
                ParameterModel = source,
                ContextHelp = source
            }.Build();
        }

        private IIoParameterViewModel IoParameterModel_ViewModel(IIoParameterModel source)
        {
            return new IoParameterViewModel.Builder
            {
                IoParameterModel = source,
                ContextHelp = source
            }.Build();
        }

        private IPointParameterContentViewModel ParameterPointContentModel_ViewModel(IPointParameterContentModel source, ResolutionContext context)
        {
            PointParameterContentViewModel.Builder builder = context.Mapper.Map<PointParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IPointParameterContentViewModel>(builder);
        }

        private IDiagramContentViewModel DiagramContentModel_ViewModel(IDiagramContentModel source, ResolutionContext context)
        {
            DiagramContentViewModel.Builder builder = context.Mapper.Map<DiagramContentViewModel.Builder>(source);
            return context.Mapper.Map<IDiagramContentViewModel>(builder);
        }

        private IImageContentViewModel ImageContentModel_ViewModel(IImageContentModel source, ResolutionContext context)
        {
            ImageContentViewModel.Builder builder = context.Mapper.Map<ImageContentViewModel.Builder>(source);
            return context.Mapper.Map<IImageContentViewModel>(builder);
        }

        private IMultipleChoiceQuestionViewModel MultipleChoiceQuestionModel_ViewModel(IMultipleChoiceQuestionModel source, ResolutionContext context)
        {
            MultipleChoiceQuestionViewModel.Builder builder = context.Mapper.Map<MultipleChoiceQuestionViewModel.Builder>(source);
            return context.Mapper.Map<IMultipleChoiceQuestionViewModel>(builder);
        }

        private IUserUnitSelectionViewModel UserUnitSelectionModel_ViewModel(IUserUnitSelectionModel source, ResolutionContext context)
        {
            UserUnitSelectionViewModel.Builder builder = context.Mapper.Map<UserUnitSelectionViewModel.Builder>(source);
            return context.Mapper.Map<IUserUnitSelectionViewModel>(builder);
        }

        private IParameterContentViewModel ParameterContentModel_ViewModel(IParameterContentModel source, ResolutionContext context)
        {
            ParameterContentViewModel.Builder builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Relies on the map that turns one model into a one-element Parameters list, so the
        /// Builder carries only that parameter.
        /// </summary>
        private IParameterContentViewModel ParameterModel_ParameterContentViewModel(IParameterModel source, ResolutionContext context)
        {
            ParameterContentViewModel.Builder builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        /// <summary>
        /// Relies on the sequence map, so the Builder's Parameters holds every model in the source
        /// while its other members keep their starting values.
        /// </summary>
        private IParameterContentViewModel ParameterModelEnumerable_ParameterContentViewModel(IEnumerable<IParameterModel> source, ResolutionContext context)
        {
            ParameterContentViewModel.Builder builder = context.Mapper.Map<ParameterContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterContentViewModel>(builder);
        }

        private IParameterInformationContentViewModel ParameterContentModel_ParameterInformationContentViewModel(IParameterContentModel source, ResolutionContext context)
        {
            ParameterInformationContentViewModel.Builder builder = context.Mapper.Map<ParameterInformationContentViewModel.Builder>(source);
            return context.Mapper.Map<IParameterInformationContentViewModel>(builder);
        }

        /// <summary>
        /// The Builder step renames Number to ParameterNumber before Build() produces the view
        /// model.
        /// </summary>
        private IParameterInformationViewModel Parameter_ParameterInformationModel(IParameter source, ResolutionContext context)
        {
            ParameterInformationViewModel.Builder builder = context.Mapper.Map<ParameterInformationViewModel.Builder>(source);
            return context.Mapper.Map<IParameterInformationViewModel>(builder);
        }
    }
}
