/*
 * Converts a drive model to and from a "Model" XML element, using the names declared in the other
 * part of this class and the XmlHelpers parsers. Value, name and multiplier are stored as
 * attributes. Voltage and the three current figures are stored as child elements.
 */
using System.Globalization;
using System.Linq;
using FenveZa.Devices.Implementation;
using FenveZa.Devices;
using FenveZa.Parameters.ParameterFile.Internal;

namespace FenveZa.Parameters.ParameterFile.Internal
{
	internal static partial class ObjectSerializers
	{
		/// <summary>
		/// Serialize a model to an XElement.
		/// </summary>
		public static System.Xml.Linq.XElement SerializeModelNode(IModel model)
		{
			// A null name is written as an empty Name attribute. The multiplier goes in an
			// attribute named by MultiplierElementName, and deserialization reads it back from
			// that same attribute.
			var node = new System.Xml.Linq.XElement(ModelElementName, new System.Xml.Linq.XAttribute(ValueAttributeName, ((IEnum)model).Value), new System.Xml.Linq.XAttribute(NameAttributeName, ((IEnum)model).Name ?? string.Empty), new System.Xml.Linq.XAttribute( MultiplierElementName, model.Multiplier));
			node.Add(new System.Xml.Linq.XElement(VoltageElementName, model.Voltage));
			node.Add(new System.Xml.Linq.XElement(HeavyDutyCurrentRatingElementName, model.HDDriveRatedCurrentA));
			node.Add(new System.Xml.Linq.XElement(NormalDutyCurrentRatingElementName, model.NDDriveRatedCurrentA));
			node.Add(new System.Xml.Linq.XElement(FullScaleCurrentKcElementName, model.FullScaleCurrentKc));
			return node;
		}

		/// <summary>
		/// Deserialize a model from an XElement.
		/// </summary>
		public static IModel DeserializeModelNode(System.Xml.Linq.XElement node)
		{
			// Accepts either a Model element itself or a parent that holds one; with neither, the
			// result is null.
			if (node.Name != ModelElementName)
			{
				node = node.Element(ModelElementName);
				if (node == null) return null;
			}

			// A missing or non-integer attribute falls back to value 0, an empty name and
			// multiplier 1.
			var modelValue = XmlHelpers.GetAttributeValueAsInt(node, ValueAttributeName, 0);
			var modelName = XmlHelpers.GetAttributeValue(node, NameAttributeName, "");
			var multiplier = XmlHelpers.GetAttributeValueAsInt(node, MultiplierElementName, 1);

			var hdRating = XmlHelpers.GetChildElementContentDecimalValue(node, HeavyDutyCurrentRatingElementName, 0.0M, CultureInfo.InvariantCulture);
			var ndRating = XmlHelpers.GetChildElementContentDecimalValue(node, NormalDutyCurrentRatingElementName, 0.0M, CultureInfo.InvariantCulture);
			var fsi = XmlHelpers.GetChildElementContentDecimalValue(node, FullScaleCurrentKcElementName, 0.0M, CultureInfo.InvariantCulture);

			// Current figures are divided by the multiplier, so an HD rating of 75 with multiplier
			// 10 becomes 7.5. A multiplier of 1 or less leaves them unscaled.
			if (multiplier > 1)
			{
				hdRating /= multiplier;
				ndRating /= multiplier;
				fsi /= multiplier;
			}

			// Voltage defaults to 400 when missing or unparsable and is truncated to int, so 230.9
			// becomes 230. The current figures are stored as invariant-culture strings.
			var model = new Devices.Implementation.Model(modelName, modelValue, multiplier)
			{
				Voltage = (int)XmlHelpers.GetChildElementContentDecimalValue(node, VoltageElementName, 400, CultureInfo.InvariantCulture), 
				HDDriveRatedCurrentA = hdRating.ToString(CultureInfo.InvariantCulture), 
				NDDriveRatedCurrentA = ndRating.ToString(CultureInfo.InvariantCulture), 
				FullScaleCurrentKc = fsi.ToString(CultureInfo.InvariantCulture)
			};
            
			return model;
		}
	}
}
