/*
 * Parses a Slot element into its number, its slot type, the device classifiers it requires or
 * prohibits, and its database properties. The constructor creates empty lists first, then Load
 * reads Number, SlotType, the Item children and finally the Properties block. Each Item becomes a
 * classifier enriched from Database.GetClassifier. Each Property goes through
 * DatabaseProperty.GetProperty, so cachable properties may be shared instances from the property
 * cache.
 */
namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Xml.Linq;
	using FenveZa.Devices;

	/// <summary>
	/// I represent a database slot
	/// </summary>
	/// <remarks>I am immutable.</remarks>
	internal record DatabaseSlot
	{
		internal int Number { get; private set; }

		internal int SlotType { get; private set; }

		internal List<DatabaseClassifier> Required { get; }

		internal List<DatabaseClassifier> Prohibited { get; }

		internal List<DatabaseProperty> Properties { get; private set; }

		internal DatabaseSlot(XElement element)
		{
			// The lists start empty so a slot with no Item or Properties children still exposes
			// non-null, empty collections.
			this.Required = new(0);
			this.Prohibited = new(0);
			this.Properties = new(0);
			this.Load(element);
		}

		private void Load(XElement element)
		{
			var slotNumberAttribute = element.Attribute("Number");
			_ = slotNumberAttribute ?? throw new DeviceServicesException("Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

			// looks like this?
			// <Slot Number="1">
			// <Slot Number="2" SlotType="1">
			// <Slot Number="3" SlotType="2">
			this.Number = Convert.ToInt32(slotNumberAttribute.Value);
			var slotTypeAttribute = element.Attribute("SlotType");
			if (slotTypeAttribute == null)
			{
				// slot type is optional, and we default it to 1.
				this.SlotType = 1;
			}
			else
			{
				// A value that Convert cannot parse as an integer throws FormatException, not
				// DeviceServicesException.
				this.SlotType = Convert.ToInt32(slotTypeAttribute.Value);
			}

			this.LoadRequiredAndProhibited(element);
			this.LoadProperties(element);
		}

		private void LoadRequiredAndProhibited(XElement element)
		{
			foreach (XElement item in element.Elements("Item"))
			{
				var prohibitedAttribute = item.Attribute("Prohibited");
				_ = prohibitedAttribute ?? throw new DeviceServicesException(
					"Prohibited attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
				bool isProhibited = Convert.ToBoolean(prohibitedAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

				var requiredAttribute = item.Attribute("Required");
				_ = requiredAttribute ?? throw new DeviceServicesException("Required attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
				bool required = Convert.ToBoolean(requiredAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

				System.Diagnostics.Trace.Assert(!required || !isProhibited, "Cannot have prohibited and required selected");

				// we also get the device name out of that
				DatabaseFamily databaseFamily = new();
				databaseFamily.Load(item.Element("Family"));
				DatabaseProduct databaseProduct = new(databaseFamily);
				databaseProduct.Load(item.Element("Product"));
				DatabaseVersion databaseVersion = new(databaseProduct);
				// The version is created from the product without loading any element, and the
				// classifier gets DeviceType.None, two empty strings and zero. Only Image and
				// DeviceName are later copied from a matching registered classifier.
				DatabaseClassifier databaseClassifier = new(
					databaseFamily, databaseProduct, databaseVersion,
					DeviceType.None, string.Empty, string.Empty, 0);
				var realcategory = Database.GetClassifier(databaseClassifier);

				// add image, devicename to the database classifier
				if (realcategory != null)
				{
					databaseClassifier.Image = realcategory.Image;
					databaseClassifier.DeviceName = realcategory.DeviceName;
				}

				// When both flags are true, the item lands in Prohibited only, because that branch
				// is tested first. When neither flag is true, the item is dropped.
				if (isProhibited)
				{
					this.Prohibited.Add(databaseClassifier);
				}
				else if (required)
				{
					this.Required.Add(databaseClassifier);
				}

				this.Prohibited.TrimExcess();
				this.Required.TrimExcess();
			}
		}

		private void LoadProperties(XElement document)
		{
			var propertiesQuery = document.Element("Properties"); // don't LINQ something that doesn't exist
			// Without a Properties child the list stays the empty one from the constructor.
			// Otherwise it is replaced with a list sized to the Property count.
			if (propertiesQuery != null)
			{
				var propertyNodeCollection = propertiesQuery.Elements("Property").ToList();
				this.Properties = new(propertyNodeCollection.Count);
				foreach (XElement item in propertyNodeCollection)
				{
					this.Properties.Add(DatabaseProperty.GetProperty(item));
				}
			}
		}
	}
}
