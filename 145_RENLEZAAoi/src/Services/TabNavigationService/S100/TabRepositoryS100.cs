/*
 * Supplies the S100 tab sequence, the shortest here: Welcome, Motor, Control, Speed and Summary,
 * starting at Welcome.
 */
using RENLEZA.Aoi.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.Services.TabNavigationService.S100
{
    public class TabRepositoryS100 : ITabRepository
    {
        public PageOrder StartTab => PageOrder.Welcome;

        public ReadOnlyCollection<PageOrder> TabOrder
        {
            get
            {
                // Summary must stay last: the service disables Next on Summary for every
                // repository.
                return new ReadOnlyCollection<PageOrder>(new List<PageOrder>
                {
                    PageOrder.Welcome,
                    PageOrder.Motor,
                    PageOrder.Control,
                    PageOrder.Speed,
                    PageOrder.Summary
                });
            }
        }
    }
}
