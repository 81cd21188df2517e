/*
 * Turns an IEncoderModel into an IEncoderViewModel for AutoMapper by passing the source straight
 * to an injected view-model factory. The destination and context given to Convert are ignored, so
 * any existing destination object is replaced by whatever the factory builds.
 */
using AutoMapper;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.F600;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Mapper.TypeConverters.Default
{
    /// <summary>
    /// Converts a IEncoderModel to an IEncoderViewModel
    /// </summary>
    public class EncoderModel_EncoderViewModel_TypeConverter : ITypeConverter<IEncoderModel, IEncoderViewModel>
    {
        private readonly IEncoderViewModelFactory _viewModelFactory;

        /// <summary>
        /// The factory arrives through the constructor, so AutoMapper must be able to create this
        /// converter with a factory supplied.
        /// </summary>
        public EncoderModel_EncoderViewModel_TypeConverter(IEncoderViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public IEncoderViewModel Convert(IEncoderModel source, IEncoderViewModel destination, ResolutionContext context)
        {
            return _viewModelFactory.Build(source);
        }
    }
}
