/*
 * Loads the user-visible texts for one language from a device definition. LoadTexts picks a
 * Language section by a fallback chain: the exact locale id, then the same two-letter language,
 * then the section marked Default. It stores the chosen section's id back into Lcid. It then fills
 * Texts from the section itself (version 2 and earlier) or from a separate language file named by
 * its File attribute. A missing or mismatched language file only logs a warning and leaves Texts
 * empty, while missing required attributes throw DeviceServicesException.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Represents a Language section.
    /// </summary>
    public class Language
    {
        static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the requested locale id until LoadTexts runs; afterwards it holds the id of the
        /// section actually used, which can differ from the requested one.
        /// </summary>
        internal int Lcid;
        internal List<Text> Texts;

        internal Language(int lcid)
        {
            Lcid = lcid;
            Texts = new List<Text>();
        }

        /// <summary>
        /// Texts is cleared before anything is checked, so a call that throws or finds nothing
        /// leaves it empty; rootDatabaseDirectory is only used from version 3 on, to resolve the
        /// File path.
        /// </summary>
        internal void LoadTexts(XElement document, int version, string rootDatabaseDirectory)
        {
            // First find the correct language section.
            IDictionary<int, XElement> languagesCache = new Dictionary<int, XElement>();
            {
                // Clear down
                Texts.Clear();

                // A definition without a Languages element cannot be loaded at all.
                XElement languagesElement = document.Element("Languages");
                if (languagesElement == null)
                {
                    throw new DeviceServicesException("Languages element missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                }

                // Parse all the sections
                foreach (XElement formatElement in languagesElement.Elements("Language"))
                {
                    // Every Language section must carry a numeric Lcid; the first section for each
                    // id wins, and later duplicates are only logged.
                    var lcidAttribute = formatElement.Attribute("Lcid");
                    if (lcidAttribute == null)
                    {
                        throw new DeviceServicesException("Lcid attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    int lcid = System.Convert.ToInt32(lcidAttribute.Value);
                    XElement existingFormat;
                    if (!(languagesCache.TryGetValue(lcid, out existingFormat)))
                    {
                        languagesCache.Add(lcid, formatElement);
                    }
                    else
                    {
                        Log.Warn("Duplicate language section, lcid " + lcid);
                    }
                }

                // Find exact match
                XElement languageElement;
                // An exact match on the requested id takes priority over both fallbacks.
                if (!(languagesCache.TryGetValue(this.Lcid, out languageElement)))
                {
                    // Try language only math
                    CultureInfo cultureInfo = new CultureInfo(this.Lcid);
                    // Candidates are tried in dictionary enumeration order, and the first with the
                    // same two-letter language code wins, so a request for en-GB can take an en-US
                    // section. CultureInfo throws for an id the runtime does not recognise,
                    // whether requested or cached.
                    foreach (int lcid in languagesCache.Keys)
                    {
                        if (new CultureInfo(lcid).TwoLetterISOLanguageName == cultureInfo.TwoLetterISOLanguageName)
                        {
                            languagesCache.TryGetValue(lcid, out languageElement);
                            break;
                        }
                    }
                    if (languageElement == null)
                    {
                        // Try default
                        foreach (XElement item in languagesCache.Values)
                        {
                            // Sections are visited until one has Default set to true. Each section
                            // visited before that must have a Default attribute whose text
                            // Convert.ToBoolean accepts ("true" or "false" in any case), or
                            // loading fails.
                            var defaultAttribute = item.Attribute("Default");
                            if (defaultAttribute == null)
                            {
                                throw new DeviceServicesException("Default attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                            }

                            if (System.Convert.ToBoolean(defaultAttribute.Value))
                            {
                                languageElement = item;
                                break;
                            }
                        }
                    }
                }

                // sort out actual Lcid
                if (languageElement != null)
                {
                    // Lcid is overwritten with the chosen section's id, so later users see the
                    // language that was actually loaded.
                    var lcidAttribute = languageElement.Attribute("Lcid");
                    if (lcidAttribute == null)
                    {
                        throw new DeviceServicesException("Lcid attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    this.Lcid = System.Convert.ToInt32(lcidAttribute.Value);

                    // Parse the language section
                    if (version <= 2)
                    {
                        // In version 2 and earlier the Text entries sit inline in the section;
                        // Text.Load parses each one in document order.
                        foreach (XElement textElement in languageElement.Elements("Text"))
                        {
                            Text text = new Text();
                            text.Load(textElement);
                            this.Texts.Add(text);
                        }
                    }
                    else
                    {
                        // Later versions name a separate file in the File attribute; an absent or
                        // empty attribute only logs a warning.
                        lcidAttribute = languageElement.Attribute("File");
                        if (lcidAttribute != null && (string.IsNullOrEmpty(lcidAttribute.Value) == false))
                        {
                            string languageFilename = lcidAttribute.Value;
                            // A leading ".\" is dropped before the path is combined with
                            // rootDatabaseDirectory, so ".\Texts\de.xml" under root "Db" becomes
                            // "Db\Texts\de.xml".
                            if (languageFilename.StartsWith(@".\"))
                            {
                                languageFilename = languageFilename.Replace(@".\", "");
                            }
                            languageFilename = Path.Combine(rootDatabaseDirectory, languageFilename);
                            if (File.Exists(languageFilename))
                            {
                                // The language file is read straight from disk, not through the
                                // database file cache used for device documents, and its root must
                                // carry both Version and Lcid attributes.
                                XElement doc = XElement.Load(languageFilename);

                                lcidAttribute = doc.Attribute("Version");
                                if (lcidAttribute == null)
                                {
                                    throw new DeviceServicesException("Version attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                                }

                                lcidAttribute = doc.Attribute("Lcid");
                                if (lcidAttribute == null)
                                {
                                    throw new DeviceServicesException("Lcid attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                                }
                                // Texts are taken only when the file's Lcid equals the chosen
                                // section's id; a mismatch logs a warning and leaves Texts empty.
                                if (this.Lcid == System.Convert.ToInt32(lcidAttribute.Value))
                                {
                                    foreach (XElement textElement in doc.Elements("Text"))
                                    {
                                        Text text = new Text();
                                        text.Load(textElement);
                                        this.Texts.Add(text);
                                    }
                                }
                                else
                                {
                                    Log.Warn("Language dictionary for " + this.Lcid + " miss-match with " + languageFilename);
                                }
                            }
                            else
                            {
                                Log.Warn("Language dictionary for " + this.Lcid + " file " + languageFilename + " missing");
                            }
                        }
                        else
                        {
                            Log.Warn("Language dictionary for " + this.Lcid + " missing");
                        }
                    }
                }
                else
                {
                    // No exact, same-language or default section was found, so Lcid keeps the
                    // requested value and Texts stays empty.
                    Log.Warn("Default language missing");
                }
            }
        }
    }
}
