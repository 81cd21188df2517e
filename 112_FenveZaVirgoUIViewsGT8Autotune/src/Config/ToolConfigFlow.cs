/*
 * Selects the autotune tests offered for a Flow drive configuration. A candidate list is picked by
 * drive mode type, then pruned against the device's AutoTune parameter range and mask.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    internal class ToolConfigFlow : ToolConfigGT8
    {
        internal ToolConfigFlow(IDevice device) : base(device) { }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>();
                // AV gets the longest list (Stationary, Rotating, Inertia_1 and Inertia_2), BLVC
                // gets Stationary and Rotating, and SV gets Stationary alone. Any other mode type
                // gives an empty list.
                switch (GetDriveModeType(Device.Mode))
                {
                    case DriveModeType.BLVC:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        break;

                    case DriveModeType.AV:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        autotuneTestList.Add(AutotuneTestType.Inertia_1);
                        autotuneTestList.Add(AutotuneTestType.Inertia_2);
                        break;

                    case DriveModeType.SV:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        break;
                }

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // Iterates from the end so removals don't disturb entries still to be checked.
                    // A test is removed when its integer value falls outside Minimum to Maximum or
                    // IsMasked reports it masked.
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
                    // With no AutoTune parameter the list is cleared, so the property returns an
                    // empty sequence.
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }
    }
}
