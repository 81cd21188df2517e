using System;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// <summary>
    /// This device method replaces the visibility of a parameter.
    /// Parameter 8.21 is hidden when parameter 31 of the same menu is visible and has a value greater than zero.
    /// </summary>
    [ClassifierMethodMetadataAttributes("Destination", 1)]
    [DeviceMethodMetadataAttributes("Destination", 1)]
    public class Destination : IClassifierMethodExtension, IDeviceMethodExtension
    {
        #region Methods

        /// <summary>
        /// Returns the visibility to use. It is false only for a visible 8.21 whose sibling
        /// parameter 31 is visible and above zero. Any other input, including a non-parameter
        /// argument, stays visible.
        /// </summary>
        private object Method(object arg1)
        {
            // the default value is true
			bool result = true;
            // just in case...
            try
            {
                // is the value passed to this extension a parameter object?
                var parameter = arg1 as IParameter;
                if (parameter != null)
                {
                    // is the parameter visible?
                    if (parameter.Visible)
                    {
                        // is this parameter 8.21?
						if (parameter.MenuNumber == 8 && parameter.ParamNumber == 21)
                        {
							// is parameter 31 of the same menu visible?
							var monitoraMenu8Param31 = parameter.ParentMenu.Parameter(31);
							// A missing parameter 31 leaves 8.21 visible.
							if (monitoraMenu8Param31 != null && monitoraMenu8Param31.Visible)
							{
								// hide this parameter when parameter 31 holds a positive value.
								if (monitoraMenu8Param31.Value.AsInt > 0)
								{
									result = false;
								}
							}
						}
					}
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a parent menu that is not an IMenuParameterAccessor, falls
                // back to showing the parameter rather than hiding it.
                System.Diagnostics.Trace.TraceError("Destination.Method threw an exception: " + ex);
                // reset result to true just in case
				result = true;
            }

            return result;        
        }
		
		/// <summary>
		/// Classifier and device calls share one rule, and the context object and arg2 are ignored.
		/// </summary>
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
