/*
 * Supplies the F600 tab sequence to the navigation service: sixteen pages, starting at PumpingMode
 * and ending at Summary. The start tab matches the first list entry and Summary sits last, and the
 * service's Next and Previous commands depend on both.
 */
using RENLEZA.Aoi.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.Services.TabNavigationService.F600
{
    public sealed class TabRepositoryF600 : ITabRepository
    {
        public PageOrder StartTab => PageOrder.PumpingMode;

        public ReadOnlyCollection<PageOrder> TabOrder
        {
            get
            {
                // Each read builds a fresh list, so callers never share or modify one instance.
                return new ReadOnlyCollection<PageOrder>(new List<PageOrder>
                {
                    PageOrder.PumpingMode,
                    PageOrder.Motor,
                    PageOrder.Encoder,
                    PageOrder.OptionModule,
                    PageOrder.HandOffAuto,
                    PageOrder.Pid,
                    PageOrder.PidThresholds,
                    PageOrder.StartStop,
                    PageOrder.VolumeAndFlow,
                    PageOrder.NoFlow,
                    PageOrder.DryWell,
                    PageOrder.FlowCompensation,
                    PageOrder.PumpClean,
                    PageOrder.Cascade,
                    PageOrder.MultiLeader,
                    PageOrder.Summary
                });
            }
        }
    }
}
