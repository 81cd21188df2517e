/*
 * Preselects IO parameters for product 23. For each of two IO enum types it builds analog input
 * models, takes the first model, and selects the entry whose pointer parameter name equals a given
 * analogue input destination. Apply reports success only when both selections were made, and turns
 * any exception into a failed response.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Fields.PidSetup.F600;
using RENLEZA.Aoi.Fields.SIIO;
using RENLEZA.Aoi.Fields.HandOffAuto.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.Initializers.ProjectInitializers.F600.AnalogIO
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
                // Applies only when the connected device's classifier matches product id 23
                // through the products wrapper.
                var targetProductIds = new[] { 23 };
                return _productsWrapper.IsOneOf(_connectDevice.Classifier, targetProductIds);
            }
        }

        public IInitializerResponse Apply()
        {
            try
            {
                // Both results are stored before being combined, so the second selection is still
                // attempted when the first fails, and the failure message reports each flag.
                bool pidOk = SetSrcDesIo<PidFeedbackAnalogInputIo>(AnalogInputFields.AnalogueInput1Destination);
                bool hoaOk = SetSrcDesIo<HandOffAutoAnalogInputIo>(AnalogInputFields.AnalogueInput2Destination);
                return pidOk && hoaOk
                    ? InitializerResponse.Succeeded()
                    : InitializerResponse.Failed($"{nameof(AnalogInputOutputProjectInitializer)} failed. Results: {nameof(pidOk)}:{pidOk} | {nameof(hoaOk)}:{hoaOk}", null);
            }
            catch (System.Exception ex)
            {
                return InitializerResponse.Failed($"{nameof(AnalogInputOutputProjectInitializer)} failed", ex);
            }
        }

        /// <summary>
        /// Returns false when the factory yields no model, the model has no IO parameters, or no
        /// entry matches; SelectedItem is changed only on the true path.
        /// </summary>
        bool SetSrcDesIo<T>(AnalogInputFields analogDestination) where T : System.Enum
        {
            var ioParamTypeModel = _ioParameterModelFactory.Build<T>(Enums.IoDirection.Input, Enums.IoType.Analog, string.Empty).FirstOrDefault();
            var ioParamList = ioParamTypeModel?.IoParameters;
            if (ioParamList != null && ioParamList.Any())
            {
                // Matches by the enum member's name, for example AnalogueInput1Destination, and
                // also requires the data's product id to be 23; entries without input parameter
                // data never match.
                var ioParamTarget = ioParamList.FirstOrDefault(m => string.Equals(m.InputParameterData?.PointerParameterName, analogDestination.ToString())
                                                                     && (m.InputParameterData?.ProductId == 23));
                if (ioParamTarget != null)
                {
                    ioParamTypeModel.SelectedItem = ioParamTarget;
                    return true;
                }
            }
            return false;
        }
    }
}
