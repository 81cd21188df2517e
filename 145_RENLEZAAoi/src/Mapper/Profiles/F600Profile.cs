/*
 * Registers an AutoMapper mapping from encoder models to encoder view models and hands every such
 * conversion to a dedicated type converter.
 */
using AutoMapper;
using RENLEZA.Aoi.Mapper.TypeConverters.F600;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Mapper.Profiles
{
    public class F600Profile : Profile
    {
        public F600Profile()
        {
            CreateMap<IEncoderModel, IEncoderViewModel>()
                .ConvertUsing<EncoderModel_EncoderViewModel_TypeConverter>();
        }
    }
}
