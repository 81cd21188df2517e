using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

    ///////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>Represents a factory that produce IDataAccessor instances.</summary>
    ///////////////////////////////////////////////////////////////////////////////////////////////
    public abstract class DataFactory : IDataFactory {

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Represents an entry associated with a category editor.</summary>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private class CategoryEditorEntry {
            private ICategoryEditorDataAccessor dataAccessor_;
            private Editors.CategoryEditor editor_;

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>
            /// Initializes a new instance of the DataFactory.CategoryEditorEntry class.
            /// </summary>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public CategoryEditorEntry(Editors.CategoryEditor editor, ICategoryEditorDataAccessor dataAccessor) {
                DataAccessor = dataAccessor;
                Editor = editor;
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Gets or sets the data accessor.</summary>
            /// <value>The data accessor.</value>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public ICategoryEditorDataAccessor DataAccessor {
                get { return dataAccessor_; }
                private set { dataAccessor_ = value; }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Gets or sets the editor.</summary>
            /// <value>The editor.</value>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public Editors.CategoryEditor Editor {
                get { return editor_; }
                private set { editor_ = value; }
            }

        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Represents an entry associated with a category.</summary>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private class CategoryEntry {
            private Dictionary<string, CategoryEntry> categories_;
            private List<CategoryEditorEntry> editors_;
            private ICategoryDataAccessor item_;

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>
            /// Initializes a new instance of the DataFactory.CategoryEntry class.
            /// </summary>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public CategoryEntry(ICategoryDataAccessor item) {
                Item = item;
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Adds a property to the category.</summary>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public void Add(IPropertyDataAccessor property) {
                foreach (var editor in Editors) {
                    if (editor.Editor.ConsumesProperty(property)) {
                        editor.DataAccessor.Properties.Add(property);
                        return;
                    }
                }
                Item.Accessors.Add(property);
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Gets the categories.</summary>
            /// <value>The categories.</value>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public Dictionary<string, CategoryEntry> Categories {
                get {
                    if (categories_ == null) categories_ = new Dictionary<string, CategoryEntry>();
                    return categories_;
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Gets the editors.</summary>
            /// <value>The editors.</value>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public List<CategoryEditorEntry> Editors {
                get {
                    if (editors_ == null) editors_ = new List<CategoryEditorEntry>();
                    return editors_;
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Gets or sets the item.</summary>
            /// <value>The item.</value>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public ICategoryDataAccessor Item {
                get { return item_; }
                private set { item_ = value; }
            }

        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Represents a comparer used to compare property data accessors.</summary>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private class PropertyDataAccessorEqualityComparer : IEqualityComparer<IPropertyDataAccessor> {

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Determines whether the specified objects are equal.</summary>
            /// <param name="x">The first object of type <see cref="IPropertyDataAccessor"/> to compare.</param>
            /// <param name="y">The second object of type <see cref="IPropertyDataAccessor"/> to compare.</param>
            /// <returns>
            /// True if the specified objects are equal; otherwise, false.
            /// </returns>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public bool Equals(IPropertyDataAccessor x, IPropertyDataAccessor y) {
                if (x != null) {
                    if (y != null) {
                        if (x.ValueName == y.ValueName) {
                            return (x.ValueType == y.ValueType);
                        }
                        return false;
                    }
                } else {
                    if (y == null) {
                        return true;
                    }
                }
                return false;
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////
            /// <summary>Returns a hash code for this instance.</summary>
            /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
            ///////////////////////////////////////////////////////////////////////////////////////////////
            public int GetHashCode(IPropertyDataAccessor obj) {
                if (obj != null) {
                    string valueName = obj.ValueName;
                    Type valueType = obj.ValueType;

                    if (valueName != null) {
                        if (valueType != null)
                            return (((valueName.GetHashCode() << 5) + valueName.GetHashCode()) ^ valueType.GetHashCode());
                        return valueName.GetHashCode();
                    }
                    if (valueType != null) return valueType.GetHashCode();
                    return 0;
                }
                throw new ArgumentNullException("obj");
            }

        }

        protected abstract IList<IPropertyDataAccessor> GetProperties(
            object value, DataFactoryOptions options);

        private static System.Converter<Freezable, Boolean> isFrozenConverter;

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the DataFactory class.
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        protected DataFactory() {
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Gets the data accessors that represents an aggregation of the specified values.</summary>
        /// <param name="values">The values to use as the base values for the return collection.</param>
        /// <param name="options">The options to use.</param>
        /// <returns>The data accessors that represents an aggregation of the specified values.</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives.CategoryParser.Parse(System.String)")]
        public virtual IList<IDataAccessor> GetDataAccessors(object[] values, DataFactoryOptions options) {
            // Get the properties
            IList<IPropertyDataAccessor> properties = this.GetProperties(values, options);
            if ((properties == null) || (properties.Count == 0)) {
                properties = options.Properties;
            }
            else if (options.Properties != null) {
                // Append the additional properties
                foreach (IPropertyDataAccessor additionalProperty in options.Properties) {
                    properties.Add(additionalProperty);
                }
            }

            if (properties != null) {
                if (properties.Count > 0) {
                    List<IDataAccessor> results = new List<IDataAccessor>(properties.Count);

                    Dictionary<string, CategoryEntry> categories = null;
                    List<string> categoryPath = null;
                    foreach (IPropertyDataAccessor property in properties) {
                        CategoryEntry categoryEntry = null;

                        // Generate category
                        if (options.IsCategorized) {
                            if (categories == null) categories = new Dictionary<string, CategoryEntry>();

                            string category = property.Category;
                            if (category == null) category = "";
                            if (category == "") category = options.MiscCategoryTitle;           // Use the MISC category

                            if (category == null) {
                                results.Add(property);
                            }
                            else {
                                // Lookup the category entry
                                if (options.AreNestedCategoriesSupported) {
                                    if (categoryPath != null) categoryPath.Clear();
                                    else categoryPath = new List<string>();

                                    foreach (string categoryPart in CategoryParser.Parse(category)) {
                                        categoryPath.Add(categoryPart);
                                        if (categoryEntry == null) {
                                            categoryEntry = GetCategoryEntry(categories, categoryPart, null, options);
                                        }
                                        else {
                                            categoryEntry = GetCategoryEntry(categoryEntry, categoryPart, categoryPath, options);
                                        }
                                    }
                                }
                                else {
                                    categoryEntry = GetCategoryEntry(categories, category, null, options);
                                }

                                // Categorized
                                categoryEntry.Add(property);
                            }
                        }
                        else {
                            results.Add(property);
                        }
                    }

                    // Add the non-empty root categories
                    if (categories != null) {
                        foreach (CategoryEntry entry in categories.Values) {
                            if (entry.Item.Accessors.Count != 0) {
                                results.Add(entry.Item);
                            }
                        }
                    }
                    
                    return results;
                }
            }
            return null;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Gets a category entry.</summary>
        /// <param name="entry">The category entry.</param>
        /// <param name="valueName">The name of the category.</param>
        /// <param name="categoryPath">The path of the category.</param>
        /// <param name="options">The options to use.</param>
        /// <returns>The category entry.</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private CategoryEntry GetCategoryEntry(CategoryEntry entry, string valueName, List<string> categoryPath, DataFactoryOptions options) {
            // Lookup the category entry
            var results = GetCategoryEntry(entry.Categories, valueName, categoryPath, options);
            if (!entry.Item.Accessors.Contains(results.Item)) {
                entry.Item.Accessors.Add(results.Item);
            }
            return results;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Gets a category entry.</summary>
        /// <param name="categories">The collection of categories to search.</param>
        /// <param name="valueName">The name of the category.</param>
        /// <param name="categoryPath">The path of the category.</param>
        /// <param name="options">The options to use.</param>
        /// <returns>The category entry.</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private CategoryEntry GetCategoryEntry(Dictionary<string, CategoryEntry> categories, string valueName, List<string> categoryPath, DataFactoryOptions options) {
            // Lookup the category entry
            CategoryEntry results;
            if (!categories.TryGetValue(valueName, out results)) {
                // Create a new category accessor
                ICategoryDataAccessor categoryDataAccessor = this.CreateCategoryDataAccessor(valueName);
                results = new CategoryEntry(categoryDataAccessor);
                categories.Add(valueName, results);

                // Apply category editors
                if (options.CategoryEditors != null) {
                    foreach (Editors.CategoryEditor categoryEditor in options.CategoryEditors) {
                        bool isMatch = false;

                        if (categoryPath == null) {
                            if (categoryEditor.Category == valueName) {
                                isMatch = true;
                            }
                            else if ((categoryEditor.Category == "") && (valueName == options.MiscCategoryTitle)) {
                                isMatch = true;
                            }
                        }
                        else {
                            // Test against the category path
                            if (CategoryParser.AreEqual(categoryEditor.Category, categoryPath)) {
                                isMatch = true;
                            }
                            else if ((categoryEditor.Category == "") && CategoryParser.AreEqual(options.MiscCategoryTitle, categoryPath)) {
                                isMatch = true;
                            }
                        }

                        if (isMatch) {
                            ICategoryEditorDataAccessor categoryEditorDataAccessor = this.CreateCategoryEditorDataAccessor(categoryEditor);
                            categoryDataAccessor.Accessors.Add(categoryEditorDataAccessor);
                            results.Editors.Add(new CategoryEditorEntry(categoryEditor, categoryEditorDataAccessor));
                        }
                    }
                }
            }
            return results;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a category data accessor.</summary>
        /// <param name="displayName">The display name of the category to create.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual ICategoryDataAccessor CreateCategoryDataAccessor(string displayName) {
            return new CategoryDataAccessor(displayName);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a category editor data accessor.</summary>
        /// <param name="categoryEditor">The <see cref="Editors.CategoryEditor"/> that indicates the type of category editor to create.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        protected virtual ICategoryEditorDataAccessor CreateCategoryEditorDataAccessor(Editors.CategoryEditor categoryEditor) {
            return CategoryEditorDataAccessor.FromCategoryEditor(categoryEditor);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a collection property data accessor.</summary>
        /// <param name="parent">The parent data accessor, if any.</param>
        /// <param name="value">The value whose properties are being accessed.</param>
        /// <param name="propertyDescriptor">The property descriptor used to represent the property.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual IPropertyDataAccessor CreateCollectionPropertyDataAccessor(IPropertyDataAccessor parent, object value, PropertyDescriptor propertyDescriptor) {
            return new CollectionPropertyDescriptorDataAccessor(parent, value, propertyDescriptor);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a property data accessor that is immutable.</summary>
        /// <param name="parent">The parent data accessor, if any.</param>
        /// <param name="value">The value whose properties are being accessed.</param>
        /// <param name="propertyDescriptor">The property descriptor used to represent the property.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual IPropertyDataAccessor CreateImmutablePropertyDataAccessor(IPropertyDataAccessor parent, object value, PropertyDescriptor propertyDescriptor) {
            return new ImmutablePropertyDescriptorDataAccessor(parent, propertyDescriptor);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a merged property data accessor.</summary>
        /// <param name="parent">The parent data accessor, if any.</param>
        /// <param name="propertyDataAccessors">The list of property data accessors to be merged as one.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual IPropertyDataAccessor CreateMergedPropertyDataAccessor(IPropertyDataAccessor parent, IList<IPropertyDataAccessor> propertyDataAccessors) {
            return new MergedPropertyDataAccessor(parent, propertyDataAccessors);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Creates a property data accessor.</summary>
        /// <param name="parent">The parent data accessor, if any.</param>
        /// <param name="value">The value whose properties are being accessed.</param>
        /// <param name="propertyDescriptor">The property descriptor used to represent the property.</param>
        /// <returns></returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual IPropertyDataAccessor CreatePropertyDataAccessor(IPropertyDataAccessor parent, object value, PropertyDescriptor propertyDescriptor) {
            return new PropertyDescriptorDataAccessor(parent, value, propertyDescriptor);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Returns a list of property data accessors that represents an aggregation of the specified values.</summary>
        /// <param name="values">The values whose properties are to be determined.</param>
        /// <param name="options">The options to use.</param>
        /// <returns>A list of property data accessors that represents an aggregation of the specified values.</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public virtual IList<IPropertyDataAccessor> GetProperties(object[] values, DataFactoryOptions options) {
            // We don't support NULL
            if (values == null) return null;

            // Check count
            if (values.Length == 0) return null;
            else if (values.Length == 1) {
                // Frozen objects are not supported
                object value = values[0];
                if (IsFrozenObject(value)) {
                    return null;
                }
                return this.GetProperties(value, options);
            }

            Dictionary<IPropertyDataAccessor, List<IPropertyDataAccessor>> propertyLookup =
                new Dictionary<IPropertyDataAccessor, List<IPropertyDataAccessor>>(new PropertyDataAccessorEqualityComparer());
            // First retrieve all properties for all objects
            foreach (object value in values) {
                if (IsFrozenObject(value)) {
                    return null;
                }

                IList<IPropertyDataAccessor> properties = this.GetProperties(value, options);
                if (properties != null) {
                    foreach (IPropertyDataAccessor property in properties) {
                        if ((property != null) && (property.IsMergable)) {
                            List<IPropertyDataAccessor> matchingProperties;
                            if (!propertyLookup.TryGetValue(property, out matchingProperties)) {
                                matchingProperties = new List<IPropertyDataAccessor>(values.Length);
                                propertyLookup.Add(property, matchingProperties);
                            }
                            matchingProperties.Add(property);
                        }
                    }
                }
            }

            // Generate merged views of each property
            List<IPropertyDataAccessor> mergedProperties = new List<IPropertyDataAccessor>(propertyLookup.Count);
            foreach (KeyValuePair<IPropertyDataAccessor, List<IPropertyDataAccessor>> entry in propertyLookup) {
                if (entry.Value.Count == values.Length) {
                    mergedProperties.Add(this.CreateMergedPropertyDataAccessor(options.ParentAccessor as IPropertyDataAccessor, entry.Value));
                }
            }
            return mergedProperties;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>Determines whether the specified value represents a Freezable that is frozen.</summary>
        /// <param name="value">The item to inspect.</param>
        /// <returns>
        /// <c>true</c> if the specified value represents a Freezable that is frozen; otherwise, <c>false</c>.
        /// </returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        protected static bool IsFrozenObject(object value) {
            System.Converter<Freezable, Boolean> converter;
            Freezable item = (value as Freezable);
            if (item != null) {
                if (isFrozenConverter == null) {
                    isFrozenConverter = new System.Converter<Freezable, Boolean>(IsFreezableFrozen);
                }
                converter = isFrozenConverter;

                if (item.Dispatcher != null) {
                    if (item.Dispatcher.CheckAccess()) {
                        return converter(item);
                    }
                    else {
                        return (Boolean)item.Dispatcher.Invoke(DispatcherPriority.Normal, converter, item);
                    }
                }
                else {
                    return converter(item);
                }
            }
            return false;
        }


        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Determines whether the specified item represents a Freezable object that is frozen.
        /// </summary>
        /// <param name="item">The item to inspect.</param>
        /// <returns>
        /// True if the specified item represents a Freezable object that is frozen; otherwise, false.
        /// </returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private static Boolean IsFreezableFrozen(Freezable item)
        {
            return item.IsFrozen;
        }
    }
}
