/*
 * An abstract base class that combines DataAccessorBase with IPropertyDataAccessor but adds no
 * code of its own. Every member it declares is abstract and has no body, so a concrete subclass
 * must implement all of them before it can be instantiated.
 */
namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using QuaneniaSoftware.Windows.Controls.PropertyGrid;
    using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;
    using QuaneniaSoftware.Windows.Data;

    /// <summary>
    /// Represents the base class for a <see cref="IPropertyDataAccessor"/> implementation.
    /// </summary>
    public abstract class PropertyDataAccessorBase: DataAccessorBase, IPropertyDataAccessor {
  
        /// <summary>
        /// Nothing here links AddChild to CanAddChild; a subclass or caller must check the flag
        /// itself.
        /// </summary>
        public abstract void AddChild();
        public abstract bool CanAddChild { get; }
        public abstract bool CanRemove { get; }
        public abstract bool CanReset { get; }
        public abstract string Category { get; }
        public abstract TypeConverter Converter { get; }
        public abstract bool IsLimitedToStandardValues { get; }
        public abstract bool IsMergable { get; }
        public abstract bool IsModified { get; }
        public abstract bool IsReadOnly { get; }
        public abstract DataTemplate NameTemplate { get; }
        public abstract object NameTemplateKey { get; }
        public abstract DataTemplateSelector NameTemplateSelector { get; }
        /// <summary>
        /// Takes the removed accessor as an argument, so one instance can react to a different
        /// accessor's removal.
        /// </summary>
        public abstract void OnRemoved(IPropertyDataAccessor propertyDataAccessor);
        public abstract  IPropertyDataAccessor Parent { get; }
        public abstract  void Refresh();
        /// <summary>
        /// Like AddChild, Remove has no check against its CanRemove flag in this class.
        /// </summary>
        public abstract void Remove();
        public abstract  void Reset();
        public abstract  IEnumerable StandardValues { get; }
        public abstract  IEnumerable<string> StandardValuesAsStrings { get; }
        public abstract  object Target { get; }
        /// <summary>
        /// Both Value and ValueAsString are settable here, so a subclass must keep the two
        /// consistent itself.
        /// </summary>
        public abstract  object Value { get; set; }
        public abstract  string ValueAsString { get; set; }
        public abstract  string ValueName { get; }
        public abstract  object[] Values { get; }
        public abstract  DataTemplate ValueTemplate { get; }
        public abstract  object ValueTemplateKey { get; }
        public abstract  DataTemplateSelector ValueTemplateSelector { get; }
        public abstract  Type ValueType { get; }

    }
}
