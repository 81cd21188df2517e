/*
 * Returns the fixed identifier string "EVC" whether it is called through the classifier extension
 * or the device extension. Both public overloads ignore every argument and forward to the private
 * parameterless Method.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.EVC.Method
{
    [ClassifierMethodMetadataAttributes("GetDiagnosticsIdentifier", 0, new int[] {50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68})]
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 0, new int[] {50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68})]
    public class GetDiagnosticsIdentifier : IClassifierMethodExtension, IDeviceMethodExtension
    {
        #region Other Methods and Operators

        // Both interface overloads share this method, so changing the string here changes what
        // classifier callers and device callers both receive.
        private object Method()
        {
            return "EVC";
        }

        #endregion

        #region IClassifierMethodExtension Members

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return this.Method();
        }

        #endregion

        #region IDeviceMethodExtension Members

        public object Method(IDevice device, object arg1, object arg2)
        {
            return this.Method();
        }

        #endregion
    }
}
