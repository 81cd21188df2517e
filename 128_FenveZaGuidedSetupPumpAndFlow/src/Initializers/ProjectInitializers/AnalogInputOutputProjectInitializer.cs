/*
 * Preselects the analog input routing for the PID feedback input and the hand-off-auto input when
 * the connected device matches product id 23. Apply runs one selection per input. Each selection
 * picks the IO parameter whose pointer name equals a given analogue input destination. Apply
 * reports success only if both selections found a match. Any exception thrown while building or
 * selecting is caught and returned as a failed response rather than propagated.
 */
using System;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.SIIO;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto;


namespace FenveZa.GuidedSetup.PumpAndFlow.Initializers.ProjectInitializers
{
    public sealed class AnalogInputOutputProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;

        public AnalogInputOutputProjectInitializer(
            IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            IIoParameterModelFactory ioParameterModelFactory)
        {
            _connectDevice = connectDevice;
            _productsWrapper = productsWrapper;
            _ioParameterModelFactory = ioParameterModelFactory;
        }

        public bool IsApplicable
        {
            get
            {
                var supportedProductIds = new[]
                {
                    23
                };

                return this._productsWrapper.IsOneOf(_connectDevice.Classifier, supportedProductIds);
            }
        }

        public IInitializerResponse Apply()
        {
            try
            {
                // Both selections run as separate statements, so the second input is still
                // configured when the first one fails. The failure message then shows which
                // selection did not match.
                var pidOk =
                    this.ConfigIO<PidFeedbackAnalogInputIo>(AnalogInputFields.AnalogueInput1Destination)
                    ;
                var hoaOk =
                    this.ConfigIO<HandOffAutoAnalogInputIo>(AnalogInputFields.AnalogueInput2Destination)
                    ;

                if (pidOk && hoaOk)
                    return InitializerResponse.Succeeded();

                return InitializerResponse.Failed(
                    $"{nameof(AnalogInputOutputProjectInitializer)} failed. Results: {nameof(pidOk)}:{pidOk} | {nameof(hoaOk)}:{hoaOk}");
            }
            catch (Exception e)
            {
                return InitializerResponse.Failed($"{nameof(AnalogInputOutputProjectInitializer)} failed", e);
            }
        }
        /// <summary>
        /// Builds the analogue input IO models for the enum type Tes and uses only the first one.
        /// It selects that model's IO parameter whose pointer parameter name equals the destination
        /// enum member's name and whose product id is 23. It returns false when there is no model,
        /// no parameters or no matching entry, and the selection is then left unchanged.
        /// </summary>
        private bool ConfigIO<Tes>(AnalogInputFields analogDestination) where Tes : Enum
        {
            var ioParam = _ioParameterModelFactory.Build<Tes>(IoDirection.Input, IoType.Analogue)
                .FirstOrDefault();

            var ioParams = ioParam?.IoParameters;

            if (ioParams != null && ioParams.Any())
            {
                var param = ioParams.FirstOrDefault(m =>
                    m.InputParameterData?.PointerParameterName ==
                    analogDestination.ToString() &&
                    m.InputParameterData?.ProductId == 23);

                if (param != null)
                {
                    ioParam.SelectedItem = param;
                    return true;
                }
            }

            return false;
        }
    }
}
