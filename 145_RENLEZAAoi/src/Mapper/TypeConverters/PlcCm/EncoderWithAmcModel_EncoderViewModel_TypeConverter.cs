/*
 * Turns an IEncoderWithAmcModel into an IEncoderViewModel for AutoMapper by passing the source to
 * the PlcCm view-model factory. The destination and resolution context given to Convert are
 * ignored, so the factory's result always replaces any existing destination.
 */
using AutoMapper;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.PlcCm;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.Mapper.TypeConverters.PlcCm
{
    /// <summary>
    /// Converts a IEncoderWithAmcModel to an IEncoderViewModel
    /// </summary>
    public class EncoderWithAmcModel_EncoderViewModel_TypeConverter : ITypeConverter<IEncoderWithAmcModel, IEncoderViewModel>
    {
        private readonly IEncoderViewModelFactory _viewModelFactory;

        /// <summary>
        /// The factory is injected, so AutoMapper must be able to build this converter with one
        /// supplied.
        /// </summary>
        public EncoderWithAmcModel_EncoderViewModel_TypeConverter(IEncoderViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public IEncoderViewModel Convert(IEncoderWithAmcModel source, IEncoderViewModel destination, ResolutionContext context)
        {
            return _viewModelFactory.Build(source);
        }

    }
}
