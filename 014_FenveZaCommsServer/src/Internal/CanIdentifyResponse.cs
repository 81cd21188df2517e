using System.Collections.Generic;
using System.Linq;

namespace FenveZa.CommsServer.Internal
{
    internal class CanIdentifyResponse
    {
        internal bool CanIdentify { get; }

        internal CanIdentifyResponse(ECMPReadResponse readResponse)
        {
            CanIdentify = CheckCanIdentify(readResponse);
        }

		private bool CheckCanIdentify(ECMPReadResponse readResponse)
		{
			// Index 0 is the module type read and index 1 is the safe torque off status, so the
			// order of the read matters.
			List<ParameterValueAndStatus> parameterValues = readResponse.ParameterValues;
			// If parameter zero didn't point to the correct parameter, return true so ECMP will continue to try Ident.
			if (parameterValues.Count > 0 && parameterValues.First().OK)
			{
				// Did not check Location DPI 6468, which could contain SerialNumberPageAddress.
				// This could therefore be false positive if Identified module also has StackInformationPageAddress.
				if (int.TryParse(parameterValues[0].Value?.ToString(), out int slot) && ECMPIdentificationHelper.NonEcmpIdentifyModules.Contains(slot))
				{
					// Set statuses from DPI 5771 of Safe Torque Off modules.
					if(ECMPIdentificationHelper.SafetyModules.Contains(slot))
					{
						if (parameterValues.Count > 1 && parameterValues[1].OK)
						{
							// A value of 1 means safe torque off is active, which blocks
							// identification.
							return parameterValues[1].Value.UINTData != 1; // No safe torque off
						}
					}
					else
					{
						return false; // Don't need to worry about SafeTorqueOff
					}
				}
            }
			// Reached when any read fails or the slot is not in the list, so identification is
			// still attempted.
			return true; // Didn't read ModuleType param correctly
		}
    }
}
