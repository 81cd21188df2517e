/*
 * Builds the encoder models for the drive's two ports and for two ports on each of slots 1 to 3,
 * hands them to the shared slot encoder base, and adds an AMC setup group to the drive P1 model.
 * The override of the base build step creates the AMC group first when the control type is AMC
 * related. The group's first parameter is recast as a Relative/Absolute bit, and its changes drive
 * the P1 absolute turns recovery enable parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields.Encoder;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Factories.Encoder.Model;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.SlotEncoderService
{
    /// <summary>
    /// The encoders of the drive and slot ports, with AMC setup for the drive P1 encoder when the
    /// control type uses the AMC.
    /// </summary>
    public class SlotEncoderWithAmcService : SlotEncoderServiceBase, ISlotEncoderWithAmcService, ISlotEncoderService
    {
        private readonly IEncoderWithAmcModelFactory _encoderModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IAxisConfiguration _axisConfiguration;
        /// <summary>
        /// Cache for EncoderModelSlot0Port1, filled on the first read that finds a model.
        /// </summary>
        private IEncoderWithAmcModel _encoderModelSlot0Port1;

        public SlotEncoderWithAmcService(
            IEncoderWithAmcModelFactory encoderModelFactory,
            IOptionModuleService optionModuleService,
            IConnectDevice connectDevice,
            ISlotEncoderDataRepository dataRepository,
            IEncoderSetupHelper encoderSetupHelper,
            IFeedbackCoreService feedbackCoreService,
            IParameterModelFactory parameterModelFactory,
            ICachedParameterRepository cachedParameterRepository,
            IAxisConfiguration axisConfiguration)
            : base(dataRepository, connectDevice, encoderSetupHelper, parameterModelFactory, feedbackCoreService, optionModuleService)
        {
            _encoderModelFactory = encoderModelFactory;
            _parameterModelFactory = parameterModelFactory;
            _cachedParameterRepository = cachedParameterRepository;
            _axisConfiguration = axisConfiguration;

            // Eight models in fixed port order, one for each listed EncoderDrivePortOrder. The
            // list is materialised once, so the same instances serve both this typed property and
            // the base.
            EncoderModels = new[]
            {
                EncoderDrivePortOrder.DriveP1, EncoderDrivePortOrder.DriveP2,
                EncoderDrivePortOrder.Slot1P1, EncoderDrivePortOrder.Slot1P2,
                EncoderDrivePortOrder.Slot2P1, EncoderDrivePortOrder.Slot2P2,
                EncoderDrivePortOrder.Slot3P1, EncoderDrivePortOrder.Slot3P2,
            }.Select(_encoderModelFactory.Build).ToList();
            // The base property is set before SetAvailabilityAndInitialize runs, so base code
            // already sees these models when initialization starts.
            base.EncoderModels = EncoderModels;
            SetAvailabilityAndInitialize();
        }

        /// <summary>
        /// Hides the base member with the AMC-typed drive P1 model. If no DriveP1 model is found,
        /// null is not cached and the search repeats on every read.
        /// </summary>
        public new IEncoderWithAmcModel EncoderModelSlot0Port1 => _encoderModelSlot0Port1 ??
            (_encoderModelSlot0Port1 = EncoderModels.FirstOrDefault(e => e.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1));

        public new IEnumerable<IEncoderWithAmcModel> EncoderModels { get; private set; }

        protected override void BuildAllEncoderParameterModels()
        {
            var driveP1 = EncoderModels.FirstOrDefault(e => e.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1);
            // Only an AMC-related control type gets the group, and it is set before the base
            // builds the remaining groups. Otherwise AdvancedAmcSetupModels keeps its current
            // value, and AmcSetupContent turns a null group into empty content.
            if (driveP1 != null && _axisConfiguration.IsAmcRelatedControlType)
            {
                driveP1.AdvancedAmcSetupModels = CreateAdvancedAmcSetupModels();
            }

            base.BuildAllEncoderParameterModels();
        }

        /// <summary>
        /// The "multi-turn already connected" choice is shown as Relative/Absolute; choosing
        /// Absolute also turns on P1 absolute turns recovery.
        /// </summary>
        private IEnumerable<IParameterModel> CreateAdvancedAmcSetupModels()
        {
            var parameterModels = _parameterModelFactory.Build<EncoderAdvancedAmcSetupField>().ToList();
            var multiTurnAlreadyConnected = parameterModels.FirstOrDefault();
            if (multiTurnAlreadyConnected == null)
            {
                // With no field parameters the group is null, not an empty list.
                return null;
            }

            // Value 0 is shown as Relative and 1 as Absolute, and the type is forced to Bit.
            multiTurnAlreadyConnected.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
            {
                new NullableKeyValuePair<long, string>(0, Resources.Relative),
                new NullableKeyValuePair<long, string>(1, Resources.Absolute),
            });
            multiTurnAlreadyConnected.OverrideType(ParameterType.Bit);
            // Only the first parameter is watched; the rest of the group is returned unchanged.
            multiTurnAlreadyConnected.PropertyChanged += MultiTurnAlreadyConnectedOnPropertyChanged;
            return parameterModels;
        }

        private void MultiTurnAlreadyConnectedOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: choosing Absolute (value 1) writes 1 to P1 absolute turns recovery enable,
            // and any other value writes 0. If that parameter is not in the cache, nothing is
            // written. A sender that is not an IParameter is ignored.
            if (sender is IParameter parameter && e.PropertyName == nameof(IParameter.Value))
            {
                _cachedParameterRepository.Parameter(EncoderAdvancedAmcSetupAdditionalField.P1AbsoluteTurnsRecoveryEnable)
                    ?.SetValue(new PValue(parameter.Value.AsInt == 1 ? 1M : 0M));
            }
        }
    }
}
