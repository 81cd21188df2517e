using AutoMapper;
using RENLEZA.Aoi.Mapper.TypeConverters.PlcCm;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.Mapper.Profiles
{
    /// <summary>
    /// Plc/Cm Profile for AutoMapper
    /// </summary>
    public class PlcCmProfile : Profile
    {
        /// <summary>
        /// Create map between IEncoderWithAmcModel to IEncoderViewModel
        /// </summary>
        public PlcCmProfile()
        {
            // Same shape as the default profile but with the PlcCm types; the converter needs its
            // factory injected.
            CreateMap<IEncoderWithAmcModel, IEncoderViewModel>()
                .ConvertUsing<EncoderWithAmcModel_EncoderViewModel_TypeConverter>();
        }
    }
}
