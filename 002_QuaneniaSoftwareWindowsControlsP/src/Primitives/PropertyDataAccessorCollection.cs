namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
    /// <summary>
    /// Represents a collection of <see cref="IPropertyDataAccessor"/> items.
    /// </summary>
    public class PropertyDataAccessorCollection : QuaneniaSoftware.Windows.LogicalChildrenCollection<IPropertyDataAccessor> {

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDataAccessorCollection"/> class.
        /// </summary>
        public PropertyDataAccessorCollection()
        :
            base(null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDataAccessorCollection"/> class.
        /// </summary>
        /// <param name="parent">The <see cref="ILogicalParent"/> that is implemented by the hosting component.</param>
        public PropertyDataAccessorCollection(ILogicalParent parent)
        :
            base(parent) {
        }

        /// <summary>
        /// Returns the first element in the sequence that has a <see cref="IPropertyDataAccessor.ValueName"/> property equal to a specified <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The value whose <see cref="IPropertyDataAccessor.ValueName"/> property should match.</param>
        /// <returns>
        /// The first element in the sequence that has a <see cref="IPropertyDataAccessor.ValueName"/> property equal to a specified <paramref name="name"/> or <see langword="null"/> if no element is found.
        /// </returns>
        public IPropertyDataAccessor this[string name] {
            get {
                foreach (IPropertyDataAccessor item in this) {
                    if (item != null) {
                        if (item.ValueName == name) {
                            // An item exists, return it
                            return item;
                        }
                    }
                }
                return null;
            }
        }
    }
}
