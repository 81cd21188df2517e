/*
 * Chooses which autotune tests an Air drive configuration offers. The device's mode, mapped by
 * GetDriveModeType, picks a candidate list. The device's AutoTune parameter then prunes that list
 * by its Minimum, Maximum and Mask, so the result holds only tests that parameter accepts.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    internal class ToolConfigAir : ToolConfigGT8
    {
        internal ToolConfigAir(IDevice device) : base(device) { }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>();
                // BLVC and SV give Stationary and Rotating, and AV adds Inertia_1 and Inertia_2.
                // Any other mode type leaves the list empty, and pruning then has nothing to
                // remove.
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
                        autotuneTestList.Add(AutotuneTestType.Rotating);

                        break;
                }

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // Walks backwards so removing an entry never shifts the index of one not yet
                    // checked. Each type appears at most once, so Remove takes out exactly the
                    // entry at i.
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
                    // A device with no AutoTune parameter gets an empty result, even when the mode
                    // produced candidates.
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }
    }
}
