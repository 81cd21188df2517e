/*
 * Picks the autotune tests for this configuration from the device's ControlMode value rather than
 * from a drive mode type. It then prunes those tests against the AutoTune parameter's range and
 * mask, so both parameters must be present for any test to be offered.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    internal class ToolConfigOlympianRefresh : ToolConfig
    {
        internal ToolConfigOlympianRefresh(IDevice device) : base(device) { }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>();
                // A missing ControlMode parameter leaves the candidate list empty.
                IParameter controlMode = Device.Parameter("ControlMode");
                if (controlMode != null)
                {
                    // A ControlMode of 6 or below, including negative values, gives Stationary and
                    // Rotating, and 7 or above adds Inertia_1. So 6 yields two candidates and 7
                    // yields three.
                    if (controlMode.Value.AsInt <= 6)
                    {
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                    }
                    else
                    {
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        autotuneTestList.Add(AutotuneTestType.Inertia_1);
                    }
                }

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // The backward walk keeps unchecked indices valid while removing any test that
                    // is outside the AutoTune range or masked by its Mask.
                    for (int i = autotuneTestList.Count - 1; i >= 0; i--)
                    {
                        AutotuneTestType autoTestType = autotuneTestList[i];
                        if (((int)autoTestType > autotuneParameter.Maximum) ||
                            ((int)autoTestType < autotuneParameter.Minimum) ||
                            ToolConfig.IsMasked((int)autoTestType, autotuneParameter.Mask))
                        {
                            autotuneTestList.Remove(autoTestType);
                        }
                    }
                }
                else
                {
                    // Without an AutoTune parameter no tests are offered, even when ControlMode
                    // produced candidates.
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }
    }
}
