/*
 * Builds a lookup from text id to string for one requested language, read from an XML document's
 * Languages section. The section is chosen in three steps: an exact LCID match, then any section
 * with the same two-letter ISO language, then the first section whose Default attribute is true.
 * For version 2 or lower the Text elements are read inline from that section. For later versions
 * they come from a separate dictionary stream opened through DeviceSupportProvider, and are used
 * only if that stream's Lcid matches the chosen section.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using FenveZa.Common;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Keys are Text Id values. The instance stays empty, with only a warning logged, when no
    /// section is chosen or the external dictionary is absent or mismatched.
    /// </summary>
    internal class DatabaseLanguage : Dictionary<int, string>
    {
        #region Private Fields

        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Properties

        /// <summary>
        /// Starts as the requested LCID but is replaced by the LCID of the section actually chosen,
        /// so it can differ from what the caller passed in.
        /// </summary>
        internal int Lcid { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// All loading happens here, so a malformed document surfaces as a DeviceServicesException
        /// from construction.
        /// </summary>
        internal DatabaseLanguage(int lcid, System.Xml.Linq.XElement document, int version)
        {
            this.Lcid = lcid;

            this.LoadTexts(document, version);
        }

        #endregion

        #region Load

        private void LoadTexts(System.Xml.Linq.XElement document, int version)
        {
            // Maps each LCID to the first Language element carrying it.
            IDictionary<int, System.Xml.Linq.XElement> lmap = new Dictionary<int, System.Xml.Linq.XElement>();
            System.Xml.Linq.XElement elementLanguages = document.Element("Languages");

            if (elementLanguages == null)
            {
                throw new DeviceServicesException("Languages element missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            }

            foreach (System.Xml.Linq.XElement child in elementLanguages.Elements("Language"))
            {
                System.Xml.Linq.XAttribute attributeLcid = child.Attribute("Lcid");

                if (attributeLcid == null)
                {
                    throw new DeviceServicesException("Lcid attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                }

                int l = Convert.ToInt32(attributeLcid.Value);

                // Duplicates keep the first section; later ones are skipped with a warning rather
                // than making lmap.Add throw.
                if (lmap.TryGetValue(l, out _))
                {
                    Log.Warn("Duplicate language section, lcid " + l);
                    continue;
                }

                lmap.Add(l, child);
            }

            bool result = lmap.TryGetValue(this.Lcid, out System.Xml.Linq.XElement languageElement);

            if (!result)
            {
                // Constructing CultureInfo from an unknown LCID throws CultureNotFoundException,
                // so a requested LCID the runtime does not recognise fails here. The same applies
                // to each section LCID below.
                CultureInfo cultureInfo = new CultureInfo(this.Lcid);

                foreach (int l in lmap.Keys)
                {
                    CultureInfo temporaryCultureInfo = new CultureInfo(l);

                    // Example: requested 2057 (en-GB) with only a 1033 (en-US) section gives "en"
                    // on both sides, so the 1033 section is used. The first match found while
                    // enumerating the keys wins.
                    if (temporaryCultureInfo.TwoLetterISOLanguageName == cultureInfo.TwoLetterISOLanguageName)
                    {
                        lmap.TryGetValue(l, out languageElement);
                        break;
                    }
                }

                if (languageElement == null)
                {
                    // Every section examined before the default one must carry a Default
                    // attribute. A missing attribute throws even if a later section is marked
                    // default.
                    foreach (System.Xml.Linq.XElement child in lmap.Values)
                    {
                        System.Xml.Linq.XAttribute attributeDefault = child.Attribute("Default");

                        if (attributeDefault == null)
                        {
                            throw new DeviceServicesException("Default attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                        }

                        if (Convert.ToBoolean(attributeDefault.Value))
                        {
                            languageElement = child;
                            break;
                        }
                    }
                }
            }

            if (languageElement != null)
            {
                System.Xml.Linq.XAttribute attributeLcid = languageElement.Attribute("Lcid")
                    ?? throw new DeviceServicesException("Lcid attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                // Overwritten so that the Lcid check against the external dictionary below uses
                // the chosen section's LCID.
                this.Lcid = Convert.ToInt32(attributeLcid.Value);

                if (version <= 2)
                {
                    foreach (System.Xml.Linq.XElement child in languageElement.Elements("Text").ToList())
                    {
                        (int id, string value) = this.Parse(child);

                        // Dictionary.Add throws ArgumentException if two Text elements share an
                        // Id.
                        this.Add(id, value);
                    }
                }
                else
                {
                    System.Xml.Linq.XAttribute attributeFile = languageElement.Attribute("File");

                    if (attributeFile != null && !string.IsNullOrEmpty(attributeFile.Value))
                    {
                        string name = attributeFile.Value;
                        string standardisedFilename = DeviceSupportProvider.StandardisePath(name);
                        // The standardised file name without its extension is the key used to test
                        // for and open the external dictionary.
                        string typeName = Path.GetFileNameWithoutExtension(standardisedFilename);

                        if (DeviceSupportProvider.DictionaryExists(typeName))
                        {
                            Log.Trace("Loading strings file: {0} - {1} - {2}", name, standardisedFilename, typeName);

                            using (Stream stream = DeviceSupportProvider.OpenDictionary(typeName))
                            {
                                System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(stream);

                                attributeLcid = element.Attribute("Lcid")
                                    ?? throw new DeviceServicesException("Lcid attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                                // A dictionary whose Lcid differs from the chosen section is not
                                // loaded; only the mismatch warning below is logged.
                                if (this.Lcid == Convert.ToInt32(attributeLcid.Value))
                                {
                                    foreach (System.Xml.Linq.XElement child in element.Elements("Text").ToList())
                                    {
                                        (int id, string value) = this.Parse(child);

                                        this.Add(id, value);
                                    }

                                    // Returning here skips the mismatch warning once texts are
                                    // loaded.
                                    return;
                                }

                                Log.Warn("Language dictionary for " + this.Lcid.ToString() + " miss-match with " + name);
                            }
                        }
                        else
                        {
                            Log.Warn("Language dictionary for " + this.Lcid.ToString() + " file " + name + " missing");
                        }
                    }
                    else
                    {
                        Log.Warn("Language dictionary for " + this.Lcid.ToString() + " missing");
                    }
                }
            }
            else
            {
                Log.Warn("Default language missing");
            }
        }

        /// <summary>
        /// Requires an Id attribute holding an integer. The value is the element's full
        /// concatenated text content.
        /// </summary>
        private (int id, string value) Parse(System.Xml.Linq.XElement element)
        {
            System.Xml.Linq.XAttribute attributeId = element.Attribute("Id")
                ?? throw new DeviceServicesException("Id attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            int id = Convert.ToInt32(attributeId.Value);
            string value = element.Value;

            return (id, value);
        }

        #endregion
    }
}
