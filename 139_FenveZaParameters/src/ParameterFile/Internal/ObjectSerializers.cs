/*
 * Reads and writes a device classifier as a "Classifier" XML element, and holds the element and
 * attribute names shared with the model serializer in the other part of this class.
 * Deserialization walks the child elements and fills a classifier created with -1 for each
 * constructor argument. Serialization writes the non-null parts back in the same layout.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Devices.Implementation;
using FenveZa.Devices;
using FenveZa.Parameters.ParameterFile.Internal;

namespace FenveZa.Parameters.ParameterFile.Internal
{
	internal static partial class ObjectSerializers
	{
		private const string ClassifierElementName = "Classifier";
		private const string FamilyElementName = "Family";
		private const string ProductElementName = "Product";
		private const string VersionElementName = "Version";
		private const string DeviceNameElementName = "DeviceName";
		private const string DeviceTypeElementName = "DeviceType";
		private const string ImageElementName = "Image";
		private const string NameAttributeName = "Name";
		private const string ValueAttributeName = "Value";
		private const string ModelElementName = "Model";
		private const string MultiplierElementName = "Multiplier";
		private const string VoltageElementName = "Voltage";
		private const string HeavyDutyCurrentRatingElementName = "HDDriveRatedCurrentA";
		private const string NormalDutyCurrentRatingElementName = "NDDriveRatedCurrentA";
		private const string FullScaleCurrentKcElementName = "FullScaleCurrentKc";
			
		/// <summary>
		/// Deserialize a classifier from the given node.
		/// If the node is not a "Classifier" element and doesn't have a "Classifier" child, returns null
		/// </summary>
		public static Classifier DeserializeClassifierNode(XElement node)
		{
			// Accepts a Classifier element or a parent containing one; otherwise returns null.
			if (node.Name != ClassifierElementName)
			{
				node = node.Element(ClassifierElementName);
				if (node == null) return null;
			}
            
			// We know the type of the values, and therefore create the values accordingly.
			var classifier = new Classifier(-1, -1, -1);
			// Unrecognised children are ignored, and a repeated child overwrites what an earlier
			// one set.
			foreach (var child in node.Elements())
			{
				// Declared outside the switch so every case can share them as out targets.
				string name;
				long value;
				switch (child.Name.ToString())
				{
					case FamilyElementName:
						// A Family, Product or Version child without an integer Value attribute is
						// skipped, leaving whatever the classifier already held.
						if (!XmlHelpers.ElementToNameValue(child, out name, out value)) continue;
						classifier.Family = new Family(name, (int)value);
						break;
					case ProductElementName:
						if (!XmlHelpers.ElementToNameValue(child, out name, out value)) continue;
						classifier.Product = new Product(name, (int)value);
						break;
					case VersionElementName:
						if (!XmlHelpers.ElementToNameValue(child, out name, out value)) continue;
						classifier.Version = new Devices.Implementation.Version(name, (int)value);
						break;
					case DeviceNameElementName:
						classifier.DeviceName = child.Value;
						break;
					case DeviceTypeElementName:
						// A missing or non-integer Value attribute yields -1 cast to DeviceType.
						classifier.DeviceType = (DeviceType)XmlHelpers.GetAttributeValueAsInt(child, ValueAttributeName);
						break;
					case ImageElementName:
						classifier.Image = child.Value;
						break;
				}
			}

			return classifier;
		}

		/// <summary>
		/// Serialize a classifier to an XElement.
		/// </summary>
		public static XElement SerializeClassifierNode(IClassifier classifier)
		{
			var node = new XElement(ClassifierElementName);
            
			// A null classifier yields an empty Classifier element rather than null.
			if (classifier != null)
			{
				// Each part becomes an element with its name as content and its value in a Value
				// attribute, the layout ElementToNameValue reads back.
				if (classifier.Family != null) node.Add(XmlHelpers.EnumToElement(FamilyElementName, classifier.Family.Name, classifier.Family.Value));
				if (classifier.Product != null) node.Add(XmlHelpers.EnumToElement(ProductElementName, classifier.Product.Name, classifier.Product.Value));
				if (classifier.Version != null) node.Add(XmlHelpers.EnumToElement(VersionElementName, classifier.Version.Name, classifier.Version.Value));
				node.Add(new XElement(DeviceNameElementName, classifier.DeviceName));
				// DeviceType is written as its integer value, matching the integer parse used on
				// read.
				node.Add(new XElement(DeviceTypeElementName, new XAttribute(ValueAttributeName, (int)classifier.DeviceType)));
			}

			return node;
		}
	}
}
