/*
 * Converts encoder models to encoder view models for AutoMapper without copying members: each
 * source model is passed to an injected view model factory, which builds the result.
 */
using AutoMapper;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.F600;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Mapper.TypeConverters.F600
{
    public class EncoderModel_EncoderViewModel_TypeConverter : ITypeConverter<IEncoderModel, IEncoderViewModel>
    {
        private readonly IEncoderViewModelFactory _viewModelFactory;

        public EncoderModel_EncoderViewModel_TypeConverter(IEncoderViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public IEncoderViewModel Convert(IEncoderModel source, IEncoderViewModel destination, ResolutionContext context)
        {
            // The destination and context arguments are not used, so the result is whatever the
            // factory builds from the source.
            return _viewModelFactory.Build(source);
        }
    }
}
