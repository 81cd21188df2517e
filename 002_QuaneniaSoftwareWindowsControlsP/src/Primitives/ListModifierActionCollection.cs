using System.Collections.Generic;
namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
    /// <summary>
    /// Represents a collection of <see cref="ListModifierActionBase&lt;T&gt;"/> items that are applied to an associated list.
    /// </summary>
    /// <typeparam name="T">The type of item contained in the modified list.</typeparam>
    public class ListModifierActionCollection<T> : QuaneniaSoftware.Windows.DeferrableObservableCollection<ListModifierActionBase<T>> {
        
        // Fields
        private IList<T> FParent;

        // Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="ListModifierActionCollection&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent list where the collection will be applied.</param>
        public ListModifierActionCollection(IList<T> parent) {
            if (parent == null) {
                throw new System.ArgumentNullException("parent");
            }
            this.Parent = parent;
        }

        /// <summary>
        /// Called when the collection is cleared; no elements are removed.
        /// </summary>
        protected override void ClearItems() {
            // No-op
        }

        /// <summary>
        /// Performs the action of the specified item on the parent list instead of inserting it.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> would be inserted.</param>
        /// <param name="item">The action to perform.</param>
        protected override void InsertItem(int index, ListModifierActionBase<T> item) {
            if (item != null) item.PerformAction(this.FParent);
        }

        /// <summary>
        /// Called when an element is removed; no element is removed.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index) {
            // No-op
        }
        /// <summary>
        /// Performs the action of the specified item on the parent list instead of replacing an element.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The action to perform.</param>
        protected override void SetItem(int index, ListModifierActionBase<T> item) {
            if (item != null) item.PerformAction(this.FParent);
        }

        // Properties
        /// <summary>
        /// Gets the parent list.
        /// </summary>
        /// <value>
        /// The parent list.
        /// </value>
        public IList<T> Parent {
            get {
                return this.FParent;
            }
            private set {
                this.FParent = value;
            }
        }
    }
}
