using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>Defines the <see cref="ParameterEntry" /></summary>
    internal class ParameterEntry
    {
        #region Constants

        /// <summary>Defines the XmlElementName</summary>
        public const string XmlElementName = "Parameter";

        /// <summary>Defines the NameAttributeName</summary>
        private static readonly XName NameAttributeName = XName.Get("name");

        /// <summary>Defines the MenuAttributeName</summary>
        private static readonly XName MenuAttributeName = XName.Get("menu");

        /// <summary>Defines the ParameterAttributeName</summary>
        private static readonly XName ParameterAttributeName = XName.Get("param");

        #endregion

        #region Properties

        /// <summary>Gets or sets the Name</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the Menu</summary>
        public int Menu { get; set; }

        /// <summary>Gets or sets the Parameter</summary>
        public int Parameter { get; set; }

        #endregion

        #region Methods

        /// <summary>The Parse</summary>
        /// <param name="element">The element<see cref="XElement" /></param>
        /// <returns>The <see cref="ParameterEntry" /></returns>
        public static ParameterEntry Parse(XElement element)
        {
            // The element must be named Parameter; otherwise the result is null.
            if (element == null || element.Name != XName.Get(XmlElementName))
            {
                return null;
            }

            var nameAttribute = element.Attribute(NameAttributeName);
            var menuAttribute = element.Attribute(MenuAttributeName);
            var parameterAttribute = element.Attribute(ParameterAttributeName);

            // All three attributes are required; if any is missing the result is null.
            if (nameAttribute == null || menuAttribute == null || parameterAttribute == null)
            {
                return null;
            }

            // Menu and parameter numbers are parsed with the invariant culture, so a non-numeric
            // value throws FormatException to the caller.
            return new ParameterEntry
            {
                Menu = int.Parse(menuAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
                Parameter = int.Parse(parameterAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
                Name = nameAttribute.Value
            };
        }

        #endregion
    }
}
