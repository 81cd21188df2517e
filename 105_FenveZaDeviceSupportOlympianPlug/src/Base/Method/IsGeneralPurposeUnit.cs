/*
 * Checks whether a unit index equals OlympianUnits.GeneralSpeedUnit, serving classifier and device
 * callers through one private check.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// <summary>
    /// This device method returns whether the given unit index is the general speed unit.
    /// </summary>
    [ClassifierMethodMetadataAttributes("IsGeneralPurposeUnit", 1)]
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit", 1)]
    public class IsGeneralPurposeUnit : IClassifierMethodExtension, IDeviceMethodExtension
    {
        #region Methods

        private object Method(object arg1)
        {
            var result = false;
            // Only a boxed long matches; an int index with the same numeric value, or null,
            // returns false.
            if (arg1 is long)
            {
                long idx = (long)arg1;
                // This is the same index that UnitConversion resolves to a mode-specific unit.
                result = idx == OlympianUnits.GeneralSpeedUnit;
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
