/*
 * Sets the autotune choices for Pump configurations. It supplies a pump-specific subtitle from the
 * ConfigPage resources and a test list chosen by drive mode type, then trims that list against the
 * device's AutoTune parameter.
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
    internal class ToolConfigPump : ToolConfigGT8
    {
        internal ToolConfigPump(IDevice device) : base(device) { }

        public override string Subtitle
        {
            get { return Strings.ConfigPage.AutotuneTestSubtitleForF600Drives; }
        }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>();
                // SV differs from the other configurations here: it gives Stationary and
                // FullStationary but not Rotating. BLVC gives Stationary and Rotating, AV adds
                // Inertia_1 and Inertia_2, and any other type gives nothing.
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
                        autotuneTestList.Add(AutotuneTestType.FullStationary);
                        break;
                }

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // Going from the last entry down means a removal never skips the next
                    // candidate. Each test is removed if its integer value exceeds Maximum, is
                    // below Minimum, or is masked according to IsMasked.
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
                    // An absent AutoTune parameter empties the list, so no test is offered.
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }
    }
}
