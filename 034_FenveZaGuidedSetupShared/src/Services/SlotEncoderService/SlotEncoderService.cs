/*
 * Adds no state or behaviour of its own; it only binds SlotEncoderServiceBase to
 * ISlotEncoderService.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.Shared.Services.SlotEncoderService
{
    /// <summary>
    /// The encoder service of a setup without its own encoder handling: the base's behaviour as is.
    /// </summary>
    public class SlotEncoderService : SlotEncoderServiceBase, ISlotEncoderService
    {
        /// <summary>
        /// Passes all six dependencies straight to the base constructor in the same order, so any
        /// change to the base signature has to be mirrored here.
        /// </summary>
        public SlotEncoderService(ISlotEncoderDataRepository dataRepository,
                                  IConnectDevice connectDevice,
                                  IEncoderSetupHelper encoderSetupHelper,
                                  IParameterModelFactory parameterModelFactory,
                                  IFeedbackCoreService feedbackCoreService,
                                  IOptionModuleService optionModuleService)
            : base(dataRepository, connectDevice, encoderSetupHelper, parameterModelFactory, feedbackCoreService, optionModuleService)
        {
        }
    }
}
