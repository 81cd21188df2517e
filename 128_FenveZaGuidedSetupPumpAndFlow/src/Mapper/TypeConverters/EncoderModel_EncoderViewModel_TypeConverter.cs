/*
 * Builds an encoder view model from an encoder model for AutoMapper by handing the model to the
 * injected view-model factory. Any existing destination object and the resolution context are
 * ignored, so each mapping yields whatever the factory's Build returns for that source.
 */
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.ViewModel;
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder;

namespace FenveZa.GuidedSetup.PumpAndFlow.Mapper.TypeConverters
{
    public class EncoderModel_EncoderViewModel_TypeConverter : ITypeConverter<IEncoderModel, IEncoderViewModel>
    {
        private readonly IEncoderViewModelFactory _viewModelFactory;

        public EncoderModel_EncoderViewModel_TypeConverter(IEncoderViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public IEncoderViewModel Convert(
            IEncoderModel source,
            IEncoderViewModel destination,
            ResolutionContext context)
        {
            return _viewModelFactory.Build(source);
        }
    }
}
