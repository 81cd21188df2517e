namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Xml.Linq;
	using FenveZa.Properties;

	/// <summary>
	/// I represent a database property overriding some metadata in a parameter
	/// </summary>
	public record DatabaseProperty
	{
		/// <summary>
		/// Properties with these names are never cached, even when otherwise fixed, so each
		/// parameter keeps its own instance of them.
		/// </summary>
		private static readonly string[] NastyVariablePropertiesNeedingEvents = new string[] { "Category", "Voltage", "Model", "Region", "Help", "HelpId" };

		/// <summary>
		/// Gets the name of the property
		/// </summary>
		internal string Name { get; private set; }

		/// <summary>
		/// Gets the type of the property
		/// </summary>
		internal PropertyType Type { get; private set; }

		/// <summary>
		/// Gets the value of the property - this only has a value if this is a static property,
		/// e.g. Default, Maximum etc. and not an enumeration or page
		/// </summary>
		internal string Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the property can be overridden - used where we override
		/// command records so that we can override beyond 1 level
		/// </summary>
		internal bool Overridable { get; private set; }

		/// <summary>
		/// Gets the enumerated values of the property
		/// </summary>
		internal List<DatabaseEnum>? Values { get; private set; }

		/// <summary>
		/// Gets the <see cref="DatabaseBinding"/> used for indirect binding of values
		/// </summary>
		internal DatabaseBinding? Binding { get; private set; }

		/// <summary>
		/// Gets the <see cref="DatabaseReference"/> used for macro bound values
		/// </summary>
		internal DatabaseReference? Reference { get; private set; }

		/// <summary>
		/// Gets the <see cref="DatabaseCondition"/>s that this value has
		/// </summary>
		internal List<DatabaseCondition>? Conditions { get; private set; }

		/// <summary>
		/// Gets a value indicating if this value cannot be evaluated into one value and can be cached as a static value
		/// </summary>
		internal bool HasFixedValue => this.CanBeStaticDatabaseValue();

		/// <summary>
		/// Gets a unique value for the key (used for caching)
		/// </summary>
		internal string Key => this.GenerateKey();

		/// <summary>
		/// Values and Conditions start empty rather than null so the caching test and key
		/// generation can call Any() on them.
		/// </summary>
		private DatabaseProperty()
		{
			this.Values = new(0);
			this.Conditions = new(0);
		}

		private DatabaseProperty(XElement element, bool forceOverridable)
			: this()
		{
			this.Load(element);
			// This only raises the flag; false keeps the Ovrd value read from the XML. An
			// overridable property is never cached.
			if (forceOverridable)
			{
				this.Overridable = true;
			}
		}

		private DatabaseProperty(string name, PropertyType type, string value, bool overridable)
			: this()
		{
			this.Name = name;
			this.Type = type;
			this.Value = value;
			this.Overridable = overridable;
		}

		private DatabaseProperty(string name, PropertyType type, DatabaseBinding binding, bool overridable)
		{
			this.Name = name;
			this.Type = type;
			this.Binding = binding;
			this.Overridable = overridable;
		}

		/// <summary>
		/// Gets the predicate to test if a property by name.
		/// </summary>
		/// <param name="name">Property name to test.</param>
		/// <returns>The predicate.</returns>
		internal static Predicate<DatabaseProperty> ByName(string name)
		{
			return property => property.Name == name;
		}

		private void Load(XElement element)
		{
			var nameAttribute = element.Attribute("Name");

			// Check if it's a valid element
			_ = nameAttribute ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Name = nameAttribute.Value;
			var valueAttribute = element.Attribute("Value");
			_ = valueAttribute ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Value = valueAttribute.Value;
			var typeAttribute = element.Attribute("Type");
			_ = typeAttribute ?? throw new DeviceServicesException(
				"Type attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			// Type must be an integer string; a non-numeric value throws FormatException, and a
			// number with no PropertyType member is kept unchecked.
			this.Type = (PropertyType)Convert.ToInt32(typeAttribute.Value);
			var ovrdAttribute = element.Attribute("Ovrd");
			_ = ovrdAttribute ?? throw new DeviceServicesException("Ovrd attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			// Only "true" or "false", in any case, are accepted; "1" or "0" throw FormatException.
			this.Overridable = Convert.ToBoolean(ovrdAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

			// Iterate enums
			var valuesQuery = element.Elements("Item").ToList();
			// The Value attribute is still required above even when the element lists Item enums.
			this.Values = new(valuesQuery.Count);
			foreach (var item in valuesQuery)
			{
				this.Values.Add(DatabaseEnum.GetEnum(item));
			}

			// Binding
			var bindingQuery = element.Element("Binding");
			if (bindingQuery != null)
			{
				this.Binding = new DatabaseBinding(bindingQuery);
			}

			// Reference
			var refrenceQuery = element.Element("Reference");
			if (refrenceQuery != null)
			{
				this.Reference = new DatabaseReference(refrenceQuery);
			}

			// Conditions 
			var conditionsQuery = element.Elements("If").ToList();
			var conditionsList = new List<DatabaseCondition>(conditionsQuery.Count);
			foreach (XElement item in conditionsQuery)
			{
				conditionsList.Add(new(item));
			}

			this.Conditions = conditionsList;
		}

		/// <summary>
		/// Every test must pass: caching enabled, name not in the excluded list, and no binding,
		/// condition, reference or override.
		/// </summary>
		private bool CanBeStaticDatabaseValue()
		{
			if (!DeviceSupportProvider.CachingEnabled)
			{
				return false;
			}

			// Nasty special variable properties that we need to know about for the Parameter Service, other
			// properties that would normally mean not cachable are handled specially
			return !NastyVariablePropertiesNeedingEvents.Contains(this.Name)
					&& this.Binding == null
					&& !this.Conditions.Any()
					&& this.Reference == null
					&& !this.Overridable;
		}

		private string GenerateKey()
		{
			// Name "Maximum" and Value "100" give the key "Maximum/100".
			var toReturn = this.Name + "/" + this.Value;
			if (this.Values.Any())
			{
				// List<T> does not override GetHashCode, so this part differs per instance and
				// properties with items rarely share a cached entry.
				toReturn += this.Values.GetHashCode().ToString();
			}

			return toReturn;
		}

		/// <summary>
		/// I am a string version of my own inner body
		/// </summary>
		/// <returns>The string</returns>
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Gets a database property from an XML element or gets it from the cache
		/// </summary>
		/// <param name="element">The element to load</param>
		/// <param name="forceOverridable">Whether to force the overridable flag to true</param>
		/// <returns>The <see cref="DatabaseProperty"/></returns>
		internal static DatabaseProperty GetProperty(XElement element, bool forceOverridable = false)
		{
			// The property is always built from the element first; the cache may then hand back an
			// existing instance with the same key instead.
			return LookupOrCreate(new(element, forceOverridable));
		}

		/// <summary>
		/// Gets a database property from an XML element or gets it from the cache
		/// </summary>
		/// <param name="name">The name of the property</param>
		/// <param name="type">The type of the property</param>
		/// <param name="value">The value of the property</param>
		/// <param name="overridable">Whether the properties is overrideable</param>
		/// <returns>The <see cref="DatabaseProperty"/></returns>
		internal static DatabaseProperty GetProperty(string name, PropertyType type, string value, bool overridable)
		{
			return LookupOrCreate(new(name, type, value, overridable));
		}

		/// <summary>
		/// Gets a database property from an XML element or gets it from the cache
		/// </summary>
		/// <param name="name">The name of the property</param>
		/// <param name="type">The type of the property</param>
		/// <param name="binding">The binding of the property</param>
		/// <param name="overridable">Whether the properties is overrideable</param>
		/// <returns>The <see cref="DatabaseProperty"/></returns>
		internal static DatabaseProperty GetProperty(string name, PropertyType type, DatabaseBinding binding, bool overridable)
		{
			return LookupOrCreate(new(name, type, binding, overridable));
		}

		/// <summary>
		/// Returns the first instance cached under the key, so one object can be handed to many
		/// parameters; later instances with the same key are dropped.
		/// </summary>
		private static DatabaseProperty LookupOrCreate(DatabaseProperty property)
		{
			if (!DeviceSupportProvider.CachingEnabled || !property.CanBeStaticDatabaseValue())
			{
				// For bound properties just return the date each time unless we can evaluate the bindings up front
				// when we cache the items
				return property;
			}

			var key = property.Key;
			// Lookup and add stay under one lock so threads loading the same key at once all
			// receive the same instance.
			lock (Database.PropertyCache)
			{
				if (!Database.PropertyCache.TryGetValue(key, out var existing))
				{
					Database.PropertyCache.Add(key, property);
					existing = property;
				}

				return existing;
			}
		}
	}
}
