/*
 * Gives the encoder service its fixed set of port models: two drive ports and two ports on each of
 * three option slots. All remaining work is left to the base class.
 */
using System.Collections.Generic;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Services.SlotEncoderService
{
    /// <summary>
    /// The encoder service of the F600 and H300 setups: one model per drive and slot encoder port,
    /// built before the base sets their availability.
    /// </summary>
    public class SlotEncoderService : SlotEncoderServiceBase, ISlotEncoderService
    {
        public SlotEncoderService(IEncoderModelFactory encoderModelFactory,
                                  IDataRepository dataRepository,
                                  IConnectDevice connectDevice,
                                  IEncoderSetupHelper encoderSetupHelper,
                                  IParameterModelFactory parameterModelFactory,
                                  IFeedbackCoreService feedbackCoreService,
                                  IOptionModuleService optionModuleService)
            : base(dataRepository, connectDevice, encoderSetupHelper, parameterModelFactory, feedbackCoreService, optionModuleService)
        {
            // The order is fixed: drive P1 and P2 first, then slots 1 to 3, with port 1 before
            // port 2 in each. Each entry is one factory call for that port.
            EncoderModels = new List<IEncoderModel>
            {
                encoderModelFactory.Build(EncoderDrivePortOrder.DriveP1), encoderModelFactory.Build(EncoderDrivePortOrder.DriveP2),
                encoderModelFactory.Build(EncoderDrivePortOrder.Slot1P1), encoderModelFactory.Build(EncoderDrivePortOrder.Slot1P2),
                encoderModelFactory.Build(EncoderDrivePortOrder.Slot2P1), encoderModelFactory.Build(EncoderDrivePortOrder.Slot2P2),
                encoderModelFactory.Build(EncoderDrivePortOrder.Slot3P1), encoderModelFactory.Build(EncoderDrivePortOrder.Slot3P2)
            };

            // Must stay after the list assignment, because this is the step that sets the
            // availability of the models above.
            SetAvailabilityAndInitialize();
        }
    }
}
