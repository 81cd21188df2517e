using AutoMapper;
using RENLEZA.Aoi.Mapper.TypeConverters.Default;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Mapper.Profiles
{
    /// <summary>
    /// Encoder Profile for AutoMapper
    /// </summary>
    public class DefaultEncoderProfile : Profile
    {
        /// <summary>
        /// Create mapping between IEncoderModel and IEncoderViewModel 
        /// </summary>
        public DefaultEncoderProfile()
        {
            // The converter has no parameterless constructor, so mapping needs a service
            // constructor supplying its factory.
            CreateMap<IEncoderModel, IEncoderViewModel>()
                .ConvertUsing<EncoderModel_EncoderViewModel_TypeConverter>();
        }
    }
}
