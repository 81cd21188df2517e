/*
 * Supplies the H300 tab sequence of nine pages, from PumpingMode through Bacnet and FireMode to
 * Summary.
 */
using RENLEZA.Aoi.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.Services.TabNavigationService.H300
{
    public sealed class TabRepositoryH300 : ITabRepository
    {
        public PageOrder StartTab => PageOrder.PumpingMode;

        public ReadOnlyCollection<PageOrder> TabOrder
        {
            get
            {
                // This order sets both the order in which tabs are created and how Next and
                // Previous step; StartTab must stay in this list for the service to select it.
                return new ReadOnlyCollection<PageOrder>(new List<PageOrder>
                {
                    PageOrder.PumpingMode,
                    PageOrder.Motor,
                    PageOrder.Encoder,
                    PageOrder.OptionModule,
                    PageOrder.HandOffAuto,
                    PageOrder.Pid,
                    PageOrder.Bacnet,
                    PageOrder.FireMode,
                    PageOrder.Summary
                });
            }
        }
    }
}
