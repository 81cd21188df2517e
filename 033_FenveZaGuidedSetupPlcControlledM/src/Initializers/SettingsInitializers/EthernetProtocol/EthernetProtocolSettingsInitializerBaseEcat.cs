/*
 * Sets the DS402 control parameter for an EtherCAT option module, choosing the parameter number by
 * the slot that module occupies. The constructor subscribes to the drive's SlotChanged event and
 * scans the slots once. The _slot field is shared by that scan, the event handler and DoStuff.
 * Apply, Apply(device) and Remove all go through DoStuff, which checks the product list and the
 * device, rescans the slots for the given device, maps the slot to a parameter number, and then
 * applies the subclass action or, for Remove, restores the default.
 */
using System;
using FenveZa.Connect.Extensions;
using SlotChangedEventArgs = FenveZa.Connect.Extensions.SlotChangedEventArgs;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.EthernetProtocol
{
    public abstract class EthernetProtocolSettingsInitializerBaseEcat : Shared.Initializers.SettingsInitializers.IOptionModuleSettingsInitializer
    {
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IParameterHelper _parameterHelper;

        /// <summary>
        /// Slot number of the matching EtherCAT module, 0 until one is found; the switch in DoStuff
        /// treats 0 and any unlisted number like slot 3.
        /// </summary>
        private int _slot;
        protected EthernetProtocolSettingsInitializerBaseEcat(
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            IParameterHelper parameterHelper)
        {
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _connectDevice = connectDevice;
            _productsWrapper = productsWrapper;
            _parameterHelper = parameterHelper;
            // Unsubscribing before subscribing means this constructor never attaches the handler
            // twice.
            _connectDevice.SlotChanged -= _connectDevice_SlotChanged;
            _connectDevice.SlotChanged += _connectDevice_SlotChanged;
            // Runs after the fields are set, because Initialize reads both the selector service
            // and the drive's slots.
            Initialize();
        }

        private void Initialize()
        {
            var possibleProducts = new int[] {65971, 65967};
            var deviceOfInterest = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            // Only slots holding a device whose classifier is one of the two listed products
            // count. The last such slot whose number equals the selected primary module's slot
            // wins, and if none matches, _slot keeps its previous value.
            foreach (var slotElement in _connectDevice.UnderlyingDevice.Slots)
            {
                if (slotElement.Device == null || !Products.IsOneOf(slotElement.Device.Classifier, possibleProducts))
                {
                    continue;
                }

                if (slotElement.Number == deviceOfInterest?.SlotNumber)
                {
                    _slot = slotElement.Number;
                }
            }
        }

        private void _connectDevice_SlotChanged(object sender, SlotChangedEventArgs e)
        {
            // Clearing _slot first makes a new layout with no matching module fall back to 0
            // instead of a stale number.
            _slot = 0;
            Initialize();
        }

        public bool IsApplicable
        {
            get
            {
                // This list is longer than the one in the non-EtherCAT base and is again matched
                // against the drive's classifier.
                var supportedProductIds = new[]
                                          {
                                              5,
                                              1,
                                              2,
                                              3,
                                              31,
                                              32,
                                              17,
                                              16,
                                              15,
                                              264,
                                              265,
                                              771,
                                              262,
                                              259,
                                              261,
                                              260
                                          };

                return _productsWrapper.IsOneOf(_connectDevice.Classifier, supportedProductIds);
            }
        }

        /// <summary>
        /// Subclass action applied to the chosen DS402 parameter.
        /// </summary>
        protected abstract Action<IParameter> SetParameterValue { get; }

        public IInitializerResponse Apply()
        {
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public IInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, interfaceParameter =>
                                                   {
                                                       _parameterHelper.ToDefault(interfaceParameter);
                                                   });
        }

        private IInitializerResponse DoStuff(IConnectDevice selectedEthernetDevice, Action<IParameter> setParameterValueFunc)
        {
            // Unsupported drives report success without touching any parameter.
            if (!IsApplicable)
            {
                return InitializerResponse.Succeeded();
            }

            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed($"{Resources.ErrorCyclicData}");
            }

            var possibleProducts = new int[] { 65971, 65967 };

            // Repeats the slot scan with the device passed in rather than the primary module. It
            // does not reset _slot, so a device with no matching slot leaves the last found slot
            // in place.
            foreach (var slotElement in _connectDevice.UnderlyingDevice.Slots)
            {
                if (slotElement.Device == null || !Products.IsOneOf(slotElement.Device.Classifier, possibleProducts))
                {
                    continue;
                }

                if (slotElement.Number == selectedEthernetDevice.SlotNumber)
                {
                    _slot = slotElement.Number;
                }
            }

            var DS402ControlParameterNumber = 0;
            // Maps slot 1 to 15, slot 2 to 16, slot 3 to 17 and slot 4 to 24, with anything else,
            // including 0, giving 17. For example, a matching module in slot 4 leads to parameter
            // 24, index 33.
            switch (_slot)
            {
                case 1:
                    {
                        DS402ControlParameterNumber = 15;
                        break;
                    }
                case 2:
                    {
                        DS402ControlParameterNumber = 16;
                        break;
                    }
                case 3:
                    {
                        DS402ControlParameterNumber = 17;
                        break;
                    }
                case 4:
                    {
                        DS402ControlParameterNumber = 24;
                        break;
                    }
                default:
                    {
                        DS402ControlParameterNumber = 17;
                        break;
                    }
            }

            // The parameter is read from the drive's underlying device, not the option module
            // device, at index 33 under the chosen number.
            var DS402ControlParameter = _connectDevice.UnderlyingDevice.Parameter(DS402ControlParameterNumber, 33);

            // The failure message is fixed and does not include the chosen number.
            if (DS402ControlParameter == null)
            {
                return InitializerResponse.Failed($"Required EtherCAT DS402 control disable parameter x.033 not found");
            }

            // The action runs once on this single parameter; for Remove it resets that parameter
            // to its default.
            setParameterValueFunc(DS402ControlParameter);
            return InitializerResponse.Succeeded();
        }
    }
}
