/*
 * An observable list of flow items that points each added or inserted item's Collection back to
 * itself, so the item can work out its Location.
 */
using System.Collections.ObjectModel;

namespace FenveZa.GuidedSetup.Shared.Models
{
    public sealed class FlowCollection : ObservableCollection<FlowItem> 
    {
        /// <summary>
        /// Add hides the base method rather than overriding it, so adding through an
        /// ObservableCollection or IList reference does not set Collection.
        /// </summary>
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
