/*
 * Observable list of flow items that sets each item's Collection to itself on Add or Insert, so
 * the item can compute its own position.
 */
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.Models
{
    public sealed class FlowCollection : ObservableCollection<FlowItem>
    {
        public new void Add(FlowItem item)
        {
            item.Collection = this;
            base.Add(item);
        }

        public new void Insert(int index, FlowItem item)
        {
            item.Collection = this;
            base.Insert(index, item);
        }
    }
}
