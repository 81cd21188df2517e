/*
 * Reports whether a drive status integer is one of a fixed set of values, answering classifier and
 * device callers through the same private check.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// <summary>
    /// This device method returns whether the given drive status value denotes an active drive.
    /// </summary>
    [ClassifierMethodMetadataAttributes("IsDriveActive", 1)]
    [DeviceMethodMetadataAttributes("IsDriveActive", 1)]
    public class IsDriveActive : IClassifierMethodExtension, IDeviceMethodExtension
    {
        #region Methods

        /// <summary>
        /// Takes the value as object so both public overloads can forward arg1 unchanged; arg2 and
        /// the classifier or device are ignored.
        /// </summary>
        private object Method(object arg1)
        {
            var result = false;
            // Only a boxed int passes, so a long, a short or null returns false even when the
            // number would match.
            if (arg1 is int)
            {
                int drvStatus = (int)arg1;
                // True for exactly 4, 5, 6, 7, 10 and 15; for example 8 or 11 yields false.
                result = (drvStatus == 4 || 
                    drvStatus == 5 ||
                    drvStatus == 6 ||
                    drvStatus == 7 ||
                    drvStatus == 10 ||
                    drvStatus == 15);
            }

            return result;        
        }
		
		public object Method(IClassifier classifier, object arg1, object arg2)
		{
			return Method(arg1);
		}

        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }
        #endregion

    }
}
