using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Mapper.TypeConverters;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Mapper.Profiles
{
    /// <summary>
    /// AutoMapper profile of the PLC controlled motion setup: encoder models become encoder view
    /// models through the encoder view model factory.
    /// </summary>
    public class PlcCmProfile : Profile
    {
        public PlcCmProfile()
        {
            CreateMap<IEncoderWithAmcModel, IEncoderViewModel>()
                .ConvertUsing<EncoderWithAmcModelToEncoderViewModelTypeConverter>();
        }
    }
}
