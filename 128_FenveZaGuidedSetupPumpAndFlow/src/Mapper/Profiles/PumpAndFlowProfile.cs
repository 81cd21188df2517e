/*
 * Registers the AutoMapper maps from encoder and user-unit models to their view models. Encoder
 * mapping goes to a dedicated type converter. A user-unit model is mapped in two hops: first onto
 * a view-model Builder by member-name mapping, then the Builder is turned into the view model by
 * calling Build. Both hops run through the same mapper instance, so the model-to-builder and
 * builder-to-view-model maps must stay registered for the direct model-to-view-model map to work.
 */
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Models.Units;
using FenveZa.GuidedSetup.PumpAndFlow.Mapper.TypeConverters;
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder;
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Units;

namespace FenveZa.GuidedSetup.PumpAndFlow.Mapper.Profiles
{
    public class PumpAndFlowProfile : Profile
    {
        public PumpAndFlowProfile()
        {
            CreateMap<IEncoderModel, IEncoderViewModel>()
                .ConvertUsing<EncoderModel_EncoderViewModel_TypeConverter>();

            CreateMap<IUserUnitSelectionModel, UserUnitSelectionViewModel.Builder>();

            CreateMap<UserUnitSelectionViewModel.Builder, IUserUnitSelectionViewModel>()
                .ConvertUsing(x => x.Build());

            CreateMap<IUserUnitSelectionModel, IUserUnitSelectionViewModel>()
                .ConstructUsing(UserUnitSelectionModel_ViewModel);

            // Used by ConstructUsing, so every IUserUnitSelectionModel mapped to
            // IUserUnitSelectionViewModel runs through the two maps above rather than through
            // property copying.
            IUserUnitSelectionViewModel UserUnitSelectionModel_ViewModel(
                IUserUnitSelectionModel source,
                ResolutionContext context)
            {
                var builder = context.Mapper.Map<UserUnitSelectionViewModel.Builder>(source);
                return context.Mapper.Map<IUserUnitSelectionViewModel>(builder);
            }
        }
    }
}
