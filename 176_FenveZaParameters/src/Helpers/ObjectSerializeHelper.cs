/*
 * Converts classifier and model objects to and from LINQ to XML elements. Element and attribute
 * names are shared constants, so each deserialiser reads back what its matching serialiser writes.
 * Each deserialiser accepts either the target element itself or a parent holding it as a direct
 * child, and returns null when neither is found. Classifier children are matched by name in any
 * order. Model numbers are parsed with the invariant culture, fall back to defaults when absent,
 * and the current ratings and scale factor are divided by the multiplier when it is above 1.
 */
using System.Xml.Linq;

namespace FenveZa.Parameters.Helpers
{
    using System;
    using System.IO;
    using System.Xml;
    using FenveZa.Devices;
    using FenveZa.Devices.Implementation;
    using Stream = System.IO.Stream;
    using Version = FenveZa.Devices.Implementation.Version;
    using XName = System.Xml.Linq.XName;

    /// <summary>
    /// Serialise or deserialise library objects (e.g. <see cref="IClassifier"/>) to and from XML.
    /// </summary>
    internal static class ObjectSerializeHelper
    {
        /// <summary>
        /// Names come from nameof on the Classifier and Model members. Renaming one of those
        /// members changes both the element name written and the one looked for when reading, so
        /// previously saved XML would no longer match.
        /// </summary>
        private const string ClassifierElementName = nameof(Classifier);
        private const string FamilyElementName = nameof(Family);
        private const string ProductElementName = nameof(Product);
        private const string VersionElementName = nameof(Version);
        private const string DeviceNameElementName = nameof(Classifier.DeviceName);
        private const string DeviceTypeElementName = nameof(Classifier.DeviceType);
        private const string ImageElementName = nameof(Classifier.Image);
        /// <summary>
        /// Name and Value are plain attribute names. The model node carries both, and a
        /// classifier's DeviceType element stores its number under Value.
        /// </summary>
        private const string NameAttributeName = "Name";
        private const string ValueAttributeName = "Value";
        private const string ModelElementName = nameof(Model);

        private const string MultiplierElementName = nameof(Model.Multiplier);
        private const string VoltageElementName = nameof(Model.Voltage);
        private const string HeavyDutyCurrentRatingElementName = nameof(Model.HDDriveRatedCurrentA);
        private const string NormalDutyCurrentRatingElementName = nameof(Model.NDDriveRatedCurrentA);
        private const string FullScaleCurrentKcElementName = nameof(Model.FullScaleCurrentKc);

        #region Classifier serialisation

        /// <summary>
        /// Deserialises a single classifier node.
        /// </summary>
        /// <param name="node">The parent XML node.</param>
        /// <returns>The classifier.</returns>
        public static Classifier DeserializeClassifierNode(XElement node)
        {
            // XName compares with a string through its implicit conversion. When the node is not
            // itself a Classifier element, only its first direct child of that name is used.
            if (node.Name != ClassifierElementName)
            {
                node = node.Element(ClassifierElementName);

                if (node == null)
                {
                    return null;
                }
            }

            // Any child element missing from the XML leaves the matching member at the value this
            // constructor gives it.
            var classifier = new Classifier(-1, -1, -1);

            foreach (XElement element in node.Elements())
            {
                // ToString gives the expanded name, so an element in an XML namespace matches no
                // case and is skipped like any unknown element. If a name repeats, the last one
                // wins.
                switch (element.Name.ToString())
                {
                    case FamilyElementName:
                        // When ElementToNameValue returns false, the member keeps its earlier
                        // value. The long it yields is narrowed to int for the constructor.
                        if (XmlHelper.ElementToNameValue(element, out string name, out long val))
                        {
                            classifier.Family = new Family(name, (int)val);
                        }

                        break;
                    case ProductElementName:
                        if (XmlHelper.ElementToNameValue(element, out name, out val))
                        {
                            classifier.Product = new Product(name, (int)val);
                        }

                        break;
                    case VersionElementName:
                        if (XmlHelper.ElementToNameValue(element, out name, out val))
                        {
                            classifier.Version = new Version(name, (int)val);
                        }

                        break;
                    case DeviceNameElementName:
                        classifier.DeviceName = element.Value;
                        break;
                    case DeviceTypeElementName:
                        // The integer is cast straight to the DeviceType enum, with -1 passed as
                        // the default to the attribute reader.
                        classifier.DeviceType = (DeviceType)XmlHelper.GetAttributeValueAsInt(
                            element, ValueAttributeName, -1);
                        break;
                    case ImageElementName:
                        classifier.Image = element.Value;
                        break;
                }
            }

            return classifier;
        }

        /// <summary>
        /// Serialises the given classifier as an XML element.
        /// </summary>
        /// <param name="classifier">The classifier to serialise.</param>
        /// <returns>The XML container element.</returns>
        public static XElement SerializeClassifierNode(IClassifier classifier)
        {
            // A null classifier still produces an empty Classifier element, so the caller always
            // gets an element back.
            var parent = new XElement(ClassifierElementName);

            if (classifier != null)
            {
                // Family, Product and Version are written only when set. On reading, their absence
                // leaves the constructor values.
                if (classifier.Family != null)
                {
                    parent.Add(XmlHelper.EnumToElement(
                        FamilyElementName, classifier.Family.Name, classifier.Family.Value));
                }

                if (classifier.Product != null)
                {
                    parent.Add(XmlHelper.EnumToElement(
                        ProductElementName, classifier.Product.Name, classifier.Product.Value));
                }

                if (classifier.Version != null)
                {
                    parent.Add(XmlHelper.EnumToElement(
                        VersionElementName, classifier.Version.Name, classifier.Version.Value));
                }

                // DeviceName and DeviceType are written even when unset. A null DeviceName gives
                // an empty element, which reads back as an empty string rather than null.
                parent.Add(new XElement(DeviceNameElementName, classifier.DeviceName));
                parent.Add(new XElement(DeviceTypeElementName, new XAttribute(
                    ValueAttributeName, (int)classifier.DeviceType)));
            }

            return parent;
        }
        #endregion

        public static XElement SerializeModelNode(IModel model)
        {
            // The model is used without a null check. Value, Name and Multiplier become
            // attributes, with a null Name written as an empty string.
            var parent = new XElement(ModelElementName, new XAttribute(ValueAttributeName, model.Value),
                                       new XAttribute(NameAttributeName, model.Name ?? string.Empty),
                                       new XAttribute(MultiplierElementName, model.Multiplier));

            // The ratings and scale factor are strings on the model and are written exactly as
            // stored, without applying the multiplier.
            parent.Add(new XElement(VoltageElementName, model.Voltage));
            parent.Add(new XElement(HeavyDutyCurrentRatingElementName, model.HDDriveRatedCurrentA));
            parent.Add(new XElement(NormalDutyCurrentRatingElementName, model.NDDriveRatedCurrentA));
            parent.Add(new XElement(FullScaleCurrentKcElementName, model.FullScaleCurrentKc));
            return parent;
        }

        public static IModel DeserializeModelNode(XElement node)
        {
            if (node.Name != ModelElementName)
            {
                node = node.Element(ModelElementName);

                if (node == null)
                {
                    return null;
                }
            }

            // Missing attributes default to Value 0, an empty Name and Multiplier 1.
            var val = XmlHelper.GetAttributeValueAsInt(node, ValueAttributeName, 0);
            var name = XmlHelper.GetAttributeValue(node, NameAttributeName, "");
            var mult = XmlHelper.GetAttributeValueAsInt(node, MultiplierElementName, 1);

            // Invariant culture means a decimal point is expected whatever the machine's locale; 0
            // is passed as the default.
            var hdRating = XmlHelper.GetChildElementContentDecimalValue(node, HeavyDutyCurrentRatingElementName, 0.0M, System.Globalization.CultureInfo.InvariantCulture);
            var ndRating = XmlHelper.GetChildElementContentDecimalValue(node, NormalDutyCurrentRatingElementName, 0.0M, System.Globalization.CultureInfo.InvariantCulture);
            var factor = XmlHelper.GetChildElementContentDecimalValue(node, FullScaleCurrentKcElementName, 0.0M, System.Globalization.CultureInfo.InvariantCulture);

            // Only a multiplier above 1 scales the values, which also keeps zero or negative
            // multipliers out of the division. For example, a stored HD rating of 75 with
            // Multiplier 10 becomes 7.5.
            if (mult > 1)
            {
                hdRating /= mult;
                ndRating /= mult;
                factor /= mult;
            }

             // Voltage defaults to 400, and the decimal-to-int cast drops any fraction, so 400.9
             // becomes 400. The scaled decimals are turned back into invariant strings, so 7.5 is
             // stored as "7.5" on every locale.
             return new Model(name, val, mult)
                    {
                        Voltage = (int)XmlHelper.GetChildElementContentDecimalValue(node, VoltageElementName, 400, System.Globalization.CultureInfo.InvariantCulture),
                        HDDriveRatedCurrentA = hdRating.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        NDDriveRatedCurrentA = ndRating.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        FullScaleCurrentKc = factor.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    };
        }

    }
}
