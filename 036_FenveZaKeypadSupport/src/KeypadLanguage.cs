/*
 * Holds one keypad language (its names, locale ids, version, export flag, character map id and a
 * table of strings keyed by StringId) and converts it to and from an XML element. Save writes the
 * single values as attributes and the strings as a sorted child list, all in the namespace of the
 * element name it is given. Load reads that same layout back, so both must keep the same attribute
 * names for a saved element to reload. Clone gives an independent copy for editing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport
{
    internal class KeypadLanguage : ICloneable
    {
        public string FullName { get; set; }
        public ushort LocaleId { get; set; }
        public string ExportName { get; set; }
        public Version Version { get; set; }
        public bool SelectedForExport { get; set; }
        public ushort ExportLocaleId { get; set; }
        public byte CharacterMapId { get; set; }
        /// <summary>
        /// Only the constructor and Clone assign the dictionary; callers edit its contents in
        /// place.
        /// </summary>
        public Dictionary<StringId, string> Strings { get; private set; }

        public XElement Save(XName elementName)
        {
            // A null ExportName is written as an empty attribute, so after a Save and Load round
            // trip it comes back as an empty string, not null.
            var languageElement = new XElement(elementName,
                                               new XAttribute(XName.Get("fullName", elementName.NamespaceName), FullName),
                                               new XAttribute(XName.Get("localeId", elementName.NamespaceName), LocaleId.ToString(CultureInfo.InvariantCulture)),
                                               new XAttribute(XName.Get("exportName", elementName.NamespaceName), ExportName ?? string.Empty),
                                               new XAttribute(XName.Get("version", elementName.NamespaceName), Version.ToString()),
                                               new XAttribute(XName.Get("export", elementName.NamespaceName), SelectedForExport),
                                               new XAttribute(XName.Get("exportLocaleId", elementName.NamespaceName), ExportLocaleId),
                                               new XAttribute(XName.Get("characterMapId", elementName.NamespaceName), CharacterMapId));

            var stringsElement = new XElement(XName.Get("strings", elementName.NamespaceName));
            // Keys are copied and sorted by StringId's default ordering so the strings are written
            // in a fixed order rather than dictionary enumeration order.
            var stringIds = new List<StringId>(Strings.Keys);
            stringIds.Sort();

            foreach (var stringId in stringIds)
            {
                // Load reads the id back as an integer, so the text from StringId.ToString must be
                // an integer for the element to reload.
                stringsElement.Add(new XElement(XName.Get("string", elementName.NamespaceName),
                                                new XAttribute(XName.Get("id", elementName.NamespaceName), stringId.ToString()),
                                                Strings[stringId]));
            }

            languageElement.Add(stringsElement);
            return languageElement;
        }

        public KeypadLanguage()
        {
            Strings = new Dictionary<StringId, string>();
        }

        public static KeypadLanguage Load(XElement element)
        {
            var language = new KeypadLanguage();

            // A null element gives an empty language with no Version and no strings, rather than
            // an error.
            if (element == null)
            {
                return language;
            }

            // Any failure in this block surfaces as the same XmlException, with the original as
            // its inner exception: a missing required attribute (reading its Value throws), an
            // unparsable number, version or boolean, or a duplicate string id.
            try
            {
                var fullNameAttribute = element.Attribute(XName.Get("fullName", element.Name.NamespaceName));
                language.FullName = fullNameAttribute.Value;

                var localeIdAttribute = element.Attribute(XName.Get("localeId", element.Name.NamespaceName));
                language.LocaleId = ushort.Parse(localeIdAttribute.Value, CultureInfo.InvariantCulture);

                var exportNameAttribute = element.Attribute(XName.Get("exportName", element.Name.NamespaceName));
                language.ExportName = exportNameAttribute.Value;

                var versionAttribute = element.Attribute(XName.Get("version", element.Name.NamespaceName));
                language.Version = new Version(versionAttribute.Value);

                var exportAttribute = element.Attribute(XName.Get("export", element.Name.NamespaceName));
                language.SelectedForExport = bool.Parse(exportAttribute.Value);

                var exportLocaleIdAttribute = element.Attribute(XName.Get("exportLocaleId", element.Name.NamespaceName));
                // ExportLocaleId copies LocaleId when its attribute is absent, and CharacterMapId
                // below becomes 0, so elements written without these attributes still load.
                language.ExportLocaleId = exportLocaleIdAttribute != null ? ushort.Parse(exportLocaleIdAttribute.Value, CultureInfo.InvariantCulture) : language.LocaleId;

                var characterMapIdAttribute = element.Attribute(XName.Get("characterMapId", element.Name.NamespaceName));
                language.CharacterMapId = characterMapIdAttribute != null ? byte.Parse(characterMapIdAttribute.Value, CultureInfo.InvariantCulture) : (byte)0;

                // A missing strings element leaves Strings empty, and string elements without an
                // id are skipped.
                var stringsElement = element.Element(XName.Get("strings", element.Name.NamespaceName));
                if (stringsElement != null)
                {
                    foreach (var stringElement in stringsElement.Elements(XName.Get("string", element.Name.NamespaceName)))
                    {
                        var idAttribute = stringElement.Attribute(XName.Get("id", element.Name.NamespaceName));
                        if (idAttribute != null)
                        {
                            // The id is read as int and narrowed to short; in the default
                            // unchecked context 70000 wraps to 4464, and a second string with the
                            // same id makes Add throw.
                            language.Strings.Add(new StringId((short)(int)idAttribute), stringElement.Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new XmlException("Attribute missing from language export element", e);
            }

            return language;
        }

        public object Clone()
        {
            // The clone gets its own copy of the Strings dictionary, so edits to one language's
            // strings do not show in the other.
            return new KeypadLanguage
            {
                FullName = FullName,
                ExportName = ExportName,
                LocaleId = LocaleId,
                SelectedForExport = SelectedForExport,
                Version = Version != null ? (Version)Version.Clone() : new Version(0, 0, 0, 0),
                ExportLocaleId = ExportLocaleId,
                CharacterMapId = CharacterMapId,
                Strings = new Dictionary<StringId, string>(Strings)
            };
        }

        public override string ToString()
        {
            // Null and empty names both show as the placeholder text.
            return !string.IsNullOrEmpty(FullName) ? FullName : "Unnamed language";
        }
    }     
}
