/*
 * AutoMapper type converter that turns an encoder model into an encoder view model by delegating
 * to the encoder view model factory; the destination and resolution context are ignored, so a
 * fresh view model is always built.
 */
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Mapper.TypeConverters
{
    public class EncoderWithAmcModelToEncoderViewModelTypeConverter : ITypeConverter<IEncoderWithAmcModel, IEncoderViewModel>
    {
        private readonly IEncoderViewModelFactory _viewModelFactory;

        public EncoderWithAmcModelToEncoderViewModelTypeConverter(IEncoderViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public IEncoderViewModel Convert(IEncoderWithAmcModel source, IEncoderViewModel destination, ResolutionContext context)
            => _viewModelFactory.Build(source);
    }
}
