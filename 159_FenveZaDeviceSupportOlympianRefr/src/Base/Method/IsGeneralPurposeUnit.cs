using FenveZa.Devices;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [ClassifierMethodMetadataAttributes("IsGeneralPurposeUnit", 3)]
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit", 3)]
    public class IsGeneralPurposeUnit : IClassifierMethodExtension, IDeviceMethodExtension
    {
        /// <summary>
        /// Both public entry points ignore their arguments and return this constant, so no unit is
        /// ever reported as general purpose.
        /// </summary>
        private object Method()
        {
            // Evaluation of Digitax ST as a General Purpose Driver has decided to skip the Driver Core property form.
            // Refer to Ticket #319977 for reference
            return false;
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method();
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method();
        }
    }
}
