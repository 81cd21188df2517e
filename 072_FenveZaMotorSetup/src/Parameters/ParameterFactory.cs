/*
 * Turns a parameter name into a CachedParameterViewModel backed by the given accessor. It returns
 * null when the name is null or empty or when the accessor finds no parameter, so names that are
 * not mapped produce no parameter.
 */
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.Parameters
{
   /// <summary>
   /// Helper class to encapsulate the CachedParameterViewModel constructors
   /// </summary>
   internal class ParameterFactory
   {
      private readonly IDeviceParameterAccessor _parameterSource;

      internal ParameterFactory(IDeviceParameterAccessor parameterSource)
      {
         _parameterSource = parameterSource;
      }

      internal IParameter CreateParameter(string parameterName, string interfaceCaption = "")
      {
         if(string.IsNullOrEmpty(parameterName)) return null;
         var retrieved = _parameterSource.Parameter(parameterName);
         return retrieved == null ? null : new CachedParameterViewModel(retrieved, interfaceCaption);
      }
   }
}
