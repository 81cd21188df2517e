using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.Common.Utils.MVVM.ViewModels
{
    /// <summary>
    /// Base class for "dynamic" view models.
    ///
    /// The idea is that the "public data" of the class is not defined by conventional
    /// C#-like properties; instead, the "properties" (well, technically they're
    /// fields, but let's just say "properties" here for the sake of simplicity) are
    /// defined in data.
    ///
    /// This is useful for dealing with data-driven "dynamic" hierarchical data structures.
    ///
    /// For example, let's say we have a hierarchical tree data structure that can be defined
    /// purely by data; for example, let's say the data is an XML file.  Each node in the
    /// hierarchy in the XML file can have an arbitrary set of attributes attached to it.
    /// An example of such a data structure is what the SDO model uses - groups and parameters
    /// in an SDO model contain a certain set of well-known fields but more fields can be
    /// added to them externally.
    ///
    /// These well-known fields are unique to SDO, so the actual VM classes that represent
    /// the SDO data structure can define strongly typed public "properties".  But when
    /// external developers add fields to the SDO data structure, those fields are absent
    /// from the VM classes and the VM classes cannot easily be enhanced to support such
    /// a scenario.
    ///
    /// <para>
    ///
    /// This is what the <see cref="DynamicViewModelBase"/> is for - let's say for each
    /// view model class, there is an XML counterpart XmlElement (there is for the SDO
    /// classes).  Each attribute of the XML element can be exposed via the public
    /// <see cref="DynamicViewModelBase"/> interface as an arbitrary "public property".
    /// Technically though these "properties" are not properties based on current C#
    /// code style; they are dynamically defined name-value pair strings that can be
    /// accessed via a C# indexation operator.
    ///
    /// </para>
    /// <para>
    ///
    /// A set of adapters/helpers/meta/utility classes could be used to bridge the gap
    /// between the dynamic names/fields of a <see cref="DynamicViewModelBase"/> class and
    /// the XML element side.  Alternatively, the <see cref="DynamicViewModelBase"/> base
    /// class itself could maintain a set of backing properties such that the base
    /// class itself becomes the XML element side, thus acting itself as a two-way bridge
    /// between the view models and the XML.  However this requires strong type detection
    /// and what not so it can get complicated.
    ///
    /// </para>
    /// </summary>
    /// <seealso cref="FenveZa.Common.Utils.MVVM.ViewModels.ViewModelBase" />
    public class DynamicViewModelBase : ViewModelBase
    {
        /// <summary>
        /// The properties of the class.
        /// </summary>
        Dictionary<string, object> _properties;

        /// <summary>
        /// The property descriptors shared by all instances.
        /// </summary>
        private static PropertyDescriptorCollection _propertyDescriptors;

        /// <summary>
        /// The property descriptors keyed by name.
        /// </summary>
        private static Dictionary<string, PropertyDescriptor> _propertyDescriptorsLookup = new Dictionary<string, PropertyDescriptor>();

        /// <summary>
        /// The synchronization lock.
        /// </summary>
        private static readonly object syncLock = new object();


        /// <summary>
        /// Runs once per process, before the type is first used. Registering the provider makes
        /// TypeDescriptor, and so WPF binding, see the run-time names as real properties of this
        /// type.
        /// </summary>
        static DynamicViewModelBase()
        {
            // The existing provider is wrapped as the parent, so everything except property lookup
            // keeps the default behaviour.
            TypeDescriptor.AddProvider( new DynamicViewModelBaseTypeDescriptionProvider( TypeDescriptor.GetProvider( typeof( DynamicViewModelBase ) ) ), typeof( DynamicViewModelBase ) );
            // The collection is created writable (false for read-only) because names are added to
            // it later, as values are first set.
            _propertyDescriptors = new PropertyDescriptorCollection( null, false );
            _propertyDescriptorsLookup.Clear();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicViewModelBase"/> class.
        /// </summary>
        public DynamicViewModelBase()
        {
            _properties = new Dictionary<string, object>();
        }


        /// <summary>
        /// Gets the dynamic properties.
        /// </summary>
        /// <value>
        /// The dynamic properties.
        /// </value>
        public string[] DynamicProperties
        {
            // Returns a copy holding only this instance's names. The descriptor set is shared and
            // can list names this instance never set.
            get { return _properties.Keys.ToArray(); }
        }


        /// <summary>
        /// Gets the value corresponding to the key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <value>
        /// The value.
        /// </value>
        public virtual object this[string key]
        {
            // The getter implementation just delegates to the underlying TryGetMember()
            // method.
            get 
            {
                // A name that was never set, or that was removed, reads as null rather than
                // throwing.
                return TryGetMember( key );
            }

            // The setter implementation just delegates to the underlying TrySetMember()
            // method.
            set
            {
                // Assigning null is ignored: any stored value stays, because a null value has no
                // type for a descriptor. Use RemoveProperty to clear a value.
                if( value != null )
                {
                    // The runtime type of the first value ever set under a name becomes that
                    // property's type for all instances. Later values of another type do not
                    // change it.
                    TrySetMember( key, value.GetType(), value );
                }
            }
        }


        /// <summary>
        /// Tries the get member.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The member value corresponding to the name.
        /// </returns>
        private object TryGetMember( string name )
        {
            object value = null;
            // TryGetValue leaves value null when the name is missing. This read does not take the
            // lock.
            _properties.TryGetValue( name, out value );
            return value;
        }


        /// <summary>
        /// Tries the set member.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private void TrySetMember( string name, System.Type type, object value )
        {
            // The lock guards the static descriptor collections shared by every instance.
            // PropertyChanged handlers also run while it is held.
            lock( syncLock )
            {
                _properties[name] = value;

                // A descriptor is added once per name across all instances and is never removed. A
                // name set on one instance then appears on every instance, where it reads as null.
                if( _propertyDescriptorsLookup.ContainsKey( name ) == false )
                {
                    DynamicViewModelBasePropertyDescriptor propertyDescriptor = new DynamicViewModelBasePropertyDescriptor( name, type, null );
                    _propertyDescriptorsLookup[name] = propertyDescriptor;
                    _propertyDescriptors.Add( propertyDescriptor );
                }

                // Raised on every set, even when the new value equals the old one.
                this.RaisePropertyChanged( name );
            }
        }


        /// <summary>
        /// Removes the property.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        public virtual void RemoveProperty( string name )
        {
            lock( syncLock )
            {
                // Only this instance's value is removed. The shared descriptor stays, so the name
                // still binds and reads as null.
                _properties.Remove( name );
                this.RaisePropertyChanged( name );
            }
        }


        /// <summary>
        /// Determines whether a specified property exists.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// 
        /// true if the property by the specified name exists; otherwise false.
        /// 
        /// </returns>
        public virtual bool PropertyExists( string name )
        {
            // True only for names set on this instance, not for every name in the shared
            // descriptor set.
            return _properties.ContainsKey( name );
        }


        /// <summary>
        /// The custom type description provider for dynamic nodes data.
        /// </summary>
        class DynamicViewModelBaseTypeDescriptionProvider : TypeDescriptionProvider, ICustomTypeDescriptor
        {
            /// <summary>
            /// The default description.
            /// </summary>
            private readonly ICustomTypeDescriptor defaultDescriptor;


            /// <summary>
            /// Initializes a new instance of the
            /// <see cref="DynamicViewModelBaseTypeDescriptionProvider"/> class.
            /// </summary>
            /// <param name="parent">
            /// The parent.
            /// </param>
            public DynamicViewModelBaseTypeDescriptionProvider( TypeDescriptionProvider parent )
                : base( parent )
            {
                // Captured once, from the parent provider, for DynamicViewModelBase itself.
                this.defaultDescriptor = parent.GetTypeDescriptor( typeof( DynamicViewModelBase ) );
            }


            /// <summary>
            /// Wraps the given descriptor of a specific type.
            /// </summary>
            private DynamicViewModelBaseTypeDescriptionProvider( ICustomTypeDescriptor defaultDescriptor )
            {
                this.defaultDescriptor = defaultDescriptor;
            }


            /// <summary>
            /// Gets the type descriptor.
            /// </summary>
            /// <param name="objectType">
            /// Type of the object.
            /// </param>
            /// <param name="instance">
            /// The instance.
            /// </param>
            /// <returns>
            /// The type descriptor.
            /// </returns>
            public override ICustomTypeDescriptor GetTypeDescriptor( Type objectType, object instance )
            {
                // Each call wraps the parent's descriptor for the requested type, so the type's own
                // properties are reported alongside the shared dynamic set.
                return new DynamicViewModelBaseTypeDescriptionProvider( base.GetTypeDescriptor( objectType, instance ) );
            }


            /// <summary>
            /// Returns a collection of custom attributes for this instance of a component.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.ComponentModel.AttributeCollection"/> containing the
            /// attributes for this object.
            ///
            /// </returns>
            public AttributeCollection GetAttributes()
            {
                return defaultDescriptor.GetAttributes();
            }


            /// <summary>
            /// Returns the class name of this instance of a component.
            /// </summary>
            /// <returns>
            /// The class name of the object, or null if the class does not have a name.
            /// </returns>
            public string GetClassName()
            {
                return defaultDescriptor.GetClassName();
            }


            /// <summary>
            /// Returns the name of this instance of a component.
            /// </summary>
            /// <returns>
            /// The name of the object, or null if the object does not have a name.
            /// </returns>
            public string GetComponentName()
            {
                return defaultDescriptor.GetComponentName();
            }


            /// <summary>
            /// Returns a type converter for this instance of a component.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.TypeConverter"/> that is the converter
            /// for this object, or null if there is no
            /// <see cref="T:System.ComponentModel.TypeConverter"/> for this object.
            /// </returns>
            public TypeConverter GetConverter()
            {
                return defaultDescriptor.GetConverter();
            }


            /// <summary>
            /// Returns the default event for this instance of a component.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.ComponentModel.EventDescriptor"/> that represents the
            /// default event for this object, or null if this object does not have events.
            /// </returns>
            public EventDescriptor GetDefaultEvent()
            {
                return defaultDescriptor.GetDefaultEvent();
            }


            /// <summary>
            /// Returns the default property for this instance of a component.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents
            /// the default property for this object, or null if this object does not have
            /// properties.
            /// </returns>
            public PropertyDescriptor GetDefaultProperty()
            {
                return defaultDescriptor.GetDefaultProperty();
            }


            /// <summary>
            /// Returns an editor of the specified type for this instance of a component.
            /// </summary>
            /// <param name="editorBaseType">
            /// A <see cref="T:System.Type"/> that represents the editor for this object.
            /// </param>
            /// <returns>
            /// An <see cref="T:System.Object"/> of the specified type that is the editor
            /// for this object, or null if the editor cannot be found.
            /// </returns>
            public object GetEditor( Type editorBaseType )
            {
                return defaultDescriptor.GetEditor( editorBaseType );
            }


            /// <summary>
            /// Returns the events for this instance of a component using the attribute array
            /// as a filter.
            /// </summary>
            /// <param name="attributes">
            /// An array of type <see cref="T:System.Attribute"/> that is used as a filter.
            /// </param>
            /// <returns>
            /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that
            /// represents the filtered events for this component instance.
            /// </returns>
            public EventDescriptorCollection GetEvents( Attribute[] attributes )
            {
                return defaultDescriptor.GetEvents( attributes );
            }


            /// <summary>
            /// Returns the events for this instance of a component.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that
            /// represents the events for this component instance.
            /// </returns>
            public EventDescriptorCollection GetEvents()
            {
                return defaultDescriptor.GetEvents();
            }


            /// <summary>
            /// Returns the properties for this instance of a component.
            /// </summary>
            /// <param name="attributes">
            /// The attributes.
            /// </param>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that
            /// represents the properties for this component instance.
            /// </returns>
            public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
            {
                // The attribute filter applies only to the type's own properties. A new collection
                // is built on each call, so names added later are included.
                return Combine( defaultDescriptor.GetProperties( attributes ) );
            }


            /// <summary>
            /// Joins the type's own properties with the shared dynamic ones.
            /// </summary>
            private static PropertyDescriptorCollection Combine( PropertyDescriptorCollection typeProperties )
            {
                return new PropertyDescriptorCollection( typeProperties.Cast<PropertyDescriptor>().Concat( _propertyDescriptors.Cast<PropertyDescriptor>() ).ToArray() );
            }


            /// <summary>
            /// Returns the properties for this instance of a component.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that
            /// represents the properties for this component instance.
            /// </returns>
            public PropertyDescriptorCollection GetProperties()
            {
                return Combine( defaultDescriptor.GetProperties() );
            }


            /// <summary>
            /// Returns an object that contains the property described by the specified
            /// property descriptor.
            /// </summary>
            /// <param name="pd">
            /// A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents
            /// the property whose owner is to be found.
            /// </param>
            /// <returns>
            /// An <see cref="T:System.Object"/> that represents the owner of the specified
            /// property.
            /// </returns>
            public object GetPropertyOwner( PropertyDescriptor pd )
            {
                return defaultDescriptor.GetPropertyOwner( pd );
            }
        }


        /// <summary>
        /// The custom property descriptor.
        /// </summary>
        class DynamicViewModelBasePropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// The type.
            /// </summary>
            private readonly System.Type type;


            /// <summary>
            /// Initializes a new instance of the
            /// <see cref="DynamicViewModelBasePropertyDescriptor"/> class.
            /// </summary>
            /// <param name="name">
            /// The name.
            /// </param>
            /// <param name="type">
            /// The type.
            /// </param>
            /// <param name="attributes">
            /// The attributes.
            /// </param>
            public DynamicViewModelBasePropertyDescriptor( string name, System.Type type, Attribute[] attributes )
                : base( name, attributes )
            {
                this.type = type;
            }


            /// <summary>
            /// Retrieves the value.
            /// </summary>
            /// <param name="component">
            /// The component.
            /// </param>
            /// <returns>
            /// The value.
            /// </returns>
            public override object GetValue( object component )
            {
                // The component must be a DynamicViewModelBase, or the cast throws
                // InvalidCastException.
                return ((DynamicViewModelBase)component)[this.Name];
            }


            /// <summary>
            /// Goes through the indexer, so a null value is ignored, not stored.
            /// </summary>
            public override void SetValue( object component, object value )
            {
                ((DynamicViewModelBase)component)[this.Name] = value;
            }


            /// <summary>
            /// A reset removes this instance's value; afterwards the getter returns null.
            /// </summary>
            public override void ResetValue( object component )
            {
                ((DynamicViewModelBase)component).RemoveProperty( this.Name );
            }


            public override bool CanResetValue( object component )
            {
                return true;
            }


            public override bool ShouldSerializeValue( object component )
            {
                // Reads the dictionary directly, so only values set on this instance count,
                // whatever an overridden PropertyExists returns.
                return ((DynamicViewModelBase)component)._properties.ContainsKey( this.Name );
            }

            /// <summary>
            /// Fixed when the name is first registered; see TrySetMember.
            /// </summary>
            public override System.Type PropertyType
            {
                get { return type; }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override System.Type ComponentType
            {
                get { return typeof( DynamicViewModelBase ); }
            }
        }
    }
}
