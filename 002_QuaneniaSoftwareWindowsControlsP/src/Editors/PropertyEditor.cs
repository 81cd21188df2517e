namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Represents a property editor for the name and value areas of a grid entry.
	/// </summary>
	public class PropertyEditor {

		#region Static Methods

		private static int? DetermineTypeMatch(Type type1, Type type2) {
			if (type1 == type2) return 0;

			if (type2 == null) return null;

			if (type2.IsSubclassOf(type1)) return 1;

			if (!type1.IsInterface) return null;
			
			if (type1.IsAssignableFrom(type2)) return 2;
			
			if ((!type1.IsGenericType) || (!type1.ContainsGenericParameters)) return null;

			Type genericType = type1.GetGenericTypeDefinition();
			if ((type2.IsInterface) && (type2.IsGenericType) && (type2.GetGenericTypeDefinition() == genericType)) return 3;

			Type[] interfaces = type2.GetInterfaces();
			for (int index = 0; index < interfaces.Length; ++index) {
				Type interfaceType = interfaces[index];
				if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == genericType) return 4;
			}

			return null;
		}

		#endregion

		#region Data

		private const int TypeMatchLevelCount = 5;

		PropertyEditorStyleCollection nameStyles;
		PropertyEditorStyleCollection valueStyles;
		DataTemplate nameTemplate;
		object nameTemplateKey;
		DataTemplateSelector nameTemplateSelector;
		DataTemplate valueTemplate;
		object valueTemplateKey;
		DataTemplateSelector valueTemplateSelector;

		Type objectType;
		string propertyName;
		Type propertyType;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		public PropertyEditor() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(string propertyName, ResourceKey valueTemplateKey) : this(null, propertyName, null, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(Type propertyType, ResourceKey valueTemplateKey) : this(null, null, propertyType, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(string propertyName, Type propertyType, ResourceKey valueTemplateKey) : this(null, propertyName, propertyType, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		/// <param name="nameTemplateKey">The resource key of the name <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(string propertyName, Type propertyType, ResourceKey valueTemplateKey, ResourceKey nameTemplateKey) : this(null, propertyName, propertyType, valueTemplateKey, nameTemplateKey) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(Type objectType, string propertyName, ResourceKey valueTemplateKey) : this(objectType, propertyName, null, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(Type objectType, Type propertyType, ResourceKey valueTemplateKey) : this(objectType, null, propertyType, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		public PropertyEditor(Type objectType, string propertyName, Type propertyType, ResourceKey valueTemplateKey) : this(objectType, propertyName, propertyType, valueTemplateKey, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditor"/> class.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply on any type.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="valueTemplateKey">The resource key of the value <see cref="DataTemplate"/> to use for editing.</param>
		/// <param name="nameTemplateKey">The resource key of the name <see cref="DataTemplate"/> to use for editing.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public PropertyEditor(Type objectType, string propertyName, Type propertyType, ResourceKey valueTemplateKey, ResourceKey nameTemplateKey) {
			// Properties may be overridden
			this.ObjectType = objectType;
			this.PropertyName = propertyName;
			this.PropertyType = propertyType;
			this.ValueTemplateKey = valueTemplateKey;
			this.NameTemplateKey = nameTemplateKey;
		}

		#endregion

		#region Override Helper Methods

		/// <summary>
		/// Gets the match order against a specified <see cref="PropertyEditor"/>.
		/// </summary>
		/// <param name="target">The <see cref="PropertyEditor"/> being matched against.</param>
		/// <returns>A number representing the match order. The best match is 0 and <see cref="Int32.MaxValue"/> means no match.</returns>
		public int GetMatchOrder(PropertyEditor target) {
			if (target == null) return Int32.MaxValue;
			return this.GetMatchOrder(target.ObjectType, target.PropertyName, target.PropertyType, Int32.MaxValue);
		}

		/// <summary>
		/// Gets the match order for the specified type and property name.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <returns>The match order for the specified property.</returns>
		public int GetMatchOrder(Type objectType, string propertyName, Type propertyType) {
			return this.GetMatchOrder(objectType, propertyName, propertyType, Int32.MaxValue);
		}

		/// <summary>
		/// Gets the match order for the specified type and property name.
		/// </summary>
		/// <param name="objectType">The type of object to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyName">The name of the property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="propertyType">The type of property to which this <see cref="PropertyEditor"/> will apply.</param>
		/// <param name="currentMatchOrder">The current match order of any existing property editor that is being considered.  Perform no additional checks if your editor is not <b>smarter</b>.</param>
		/// <returns>The match order for the specified property.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public virtual int GetMatchOrder(Type objectType, string propertyName, Type propertyType, int currentMatchOrder) {
			if ((this.ObjectType != null) && (this.PropertyName != null) && (this.PropertyType != null)) {
				// Object type, property name and property type
				if ((currentMatchOrder >= 0) && (this.PropertyName == propertyName)) {
					int? objectTypeMatch = DetermineTypeMatch(this.ObjectType, objectType);
					if (objectTypeMatch != null) {
						int? propertyTypeMatch = DetermineTypeMatch(this.PropertyType, propertyType);
						if (propertyTypeMatch != null) return objectTypeMatch.Value * TypeMatchLevelCount + propertyTypeMatch.Value;
					}
				}
			}
			else if ((this.ObjectType != null) && (this.PropertyName != null)) {
				// Object type and property name
				if ((currentMatchOrder >= 1000) && (this.PropertyName == propertyName)) {
					int? objectTypeMatch = DetermineTypeMatch(this.ObjectType, objectType);
					if (objectTypeMatch != null) return 1000 + objectTypeMatch.Value;
				}
			}
			else if ((this.ObjectType != null) && (this.PropertyType != null)) {
				// Object type and property type
				if (currentMatchOrder >= 2000) {
					int? objectTypeMatch = DetermineTypeMatch(this.ObjectType, objectType);
					if (objectTypeMatch != null) {
						int? propertyTypeMatch = DetermineTypeMatch(this.PropertyType, propertyType);
						if (propertyTypeMatch != null) return 2000 + objectTypeMatch.Value * TypeMatchLevelCount + propertyTypeMatch.Value;
					}
				}
			}
			else if ((this.PropertyName != null) && (this.PropertyType != null)) {
				// Property name and property type
				if ((currentMatchOrder >= 3000) && (this.PropertyName == propertyName)) {
					int? propertyTypeMatch = DetermineTypeMatch(this.PropertyType, propertyType);
					if (propertyTypeMatch != null) return 3000 + propertyTypeMatch.Value;
				}
			}
			else if (this.PropertyName != null) {
				// Property name only
				if ((currentMatchOrder >= 4000) && (this.PropertyName == propertyName)) return 4000;
			}
			else if (this.PropertyType != null) {
				// Property type only
				if (currentMatchOrder >= 5000) {
					int? propertyTypeMatch = DetermineTypeMatch(this.PropertyType, propertyType);
					if (propertyTypeMatch != null) return 5000 + propertyTypeMatch.Value;
				}
			}
			else {
				// Generic fallback
				return 6000;
			}

			return Int32.MaxValue;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets whether this <see cref="PropertyEditor"/> is valid and can be led into a list to be used for matching.
		/// </summary>
		/// <value>
		/// <c>true</c> if this <see cref="PropertyEditor"/> is valid; otherwise <c>false</c>.
		/// </value>
		public bool IsValid { get { return ((this.ObjectType != null) || (this.PropertyName != null) || (this.PropertyType != null)); } }

		/// <summary>
		/// Gets a collection of attached properties to apply to the name <see cref="PropertyEditor"/>.
		/// </summary>
		/// <value>A collection of attached properties to apply to the name <see cref="PropertyEditor"/>.</value>
		public virtual PropertyEditorStyleCollection NameStyles {
			get {
				if (this.nameStyles == null) this.nameStyles = new PropertyEditorStyleCollection();
				return this.nameStyles;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="PropertyEditor"/> name <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The <see cref="PropertyEditor"/> name <see cref="DataTemplate"/>.</value>
		public virtual DataTemplate NameTemplate {
			get { return this.nameTemplate; }
			set { this.nameTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the resource key of the <see cref="PropertyEditor"/> name <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The resource key of the <see cref="PropertyEditor"/> name <see cref="DataTemplate"/>.</value>
		public virtual object NameTemplateKey {
			get { return this.nameTemplateKey; }
			set { this.nameTemplateKey = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="PropertyEditor"/> name template selector.
		/// </summary>
		/// <value>The <see cref="DataTemplateSelector"/> that selects the <see cref="PropertyEditor"/> name <see cref="DataTemplate"/>.</value>
		public virtual DataTemplateSelector NameTemplateSelector {
			get { return this.nameTemplateSelector; }
			set { this.nameTemplateSelector = value; }
		}

		/// <summary>
		/// Gets the type of object to which this <see cref="PropertyEditor"/> should apply.
		/// </summary>
		/// <value>The type of object to which this <see cref="PropertyEditor"/> should apply.</value>
		public Type ObjectType {
			get { return this.objectType; }
			set { this.objectType = value; }
		}

		/// <summary>
		/// Gets the name of the property to which this <see cref="PropertyEditor"/> should apply.
		/// </summary>
		/// <value>The name of the property to which this <see cref="PropertyEditor"/> should apply.</value>
		public string PropertyName {
			get { return this.propertyName; }
			set { this.propertyName = value; }
		}

		/// <summary>
		/// Gets the type of property to which this <see cref="PropertyEditor"/> should apply.
		/// </summary>
		/// <value>The type of property to which this <see cref="PropertyEditor"/> should apply.</value>
		public Type PropertyType {
			get { return this.propertyType; }
			set { this.propertyType = value; }
		}

		/// <summary>
		/// Gets a collection of attached properties to apply to the value <see cref="PropertyEditor"/>.
		/// </summary>
		/// <value>A collection of attached properties to apply to the value <see cref="PropertyEditor"/>.</value>
		public virtual PropertyEditorStyleCollection ValueStyles {
			get {
				if (this.valueStyles == null) this.valueStyles = new PropertyEditorStyleCollection();
				return this.valueStyles;
			}
		}

		/// <summary>
		/// Gets or sets he <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public virtual DataTemplate ValueTemplate {
			get { return this.valueTemplate; }
			set { this.valueTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the resource key of the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The resource key of the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public virtual object ValueTemplateKey {
			get { return this.valueTemplateKey; }
			set { this.valueTemplateKey = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="PropertyEditor"/> value template selector.
		/// </summary>
		/// <value>The <see cref="DataTemplateSelector"/> that selects the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public virtual DataTemplateSelector ValueTemplateSelector {
			get { return this.valueTemplateSelector; }
			set { this.valueTemplateSelector = value; }
		}

		#endregion
	}
}
