using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml;
using System.Xml.Linq;

using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;
using FenveZa.Services.Discovery.DeviceDiscoveryService.Strings;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Core;

namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    /// <summary>
    /// Settings file helper; the settings and favourite devices it holds are loaded lazily from the
    /// XML file, and every update re-reads that file before rewriting it.
    /// </summary>
    [Export(typeof(IDiscoveryXMLFileHelper))]
    public class DiscoveryXMLFileHelper : IDiscoveryXMLFileHelper
    {
        
        /// <summary>
        /// Fixed per-user path built once at type load; the null checks below cannot fail with this
        /// initializer, since Path.Combine never returns null.
        /// </summary>
        private static readonly string XmlFileLocation =
        Path.Combine(SystemInfo.UserAppDataFilesPath,
                        "DeviceDiscoverySettings.xml");

        private const string RootElementName = "DiscoverySettings";
        private const string ConnectionSettingsRootElement = "ConnectionSettings";
        /// <summary>
        /// Files with a root "version" attribute outside 1 to 4 are ignored on load, so both bounds
        /// must stay in step with what the loaders can read.
        /// </summary>
        private const int MaxSchemaVersion = 4;
        private const int MinSchemaVersion = 1;

        private const string FavouriteDeviceRootElement = "FavouriteDevice";
        
        internal List<DiscoveredDrive> FavouriteDrives { get; set; }
        
        /// <summary>
        /// Gets the connection settings (if they exist).
        /// </summary>
        public DiscoverySettings ConnectionSettings
        {
            get
            {
                // The load may leave this null when the file is absent or rejected, so every get
                // on such a file re-reads the disk.
                if (_connectionSettings == null)
                    LoadDiscoverySettings();

                return _connectionSettings;
            }
        }


        /// <summary>
        /// Version written to new files only; files already on disk keep their own version
        /// attribute when rewritten.
        /// </summary>
        private const int SchemaVersion = 2;

        private XDocument _xDoc;
        private XElement _xRoot;

        private DiscoverySettings _connectionSettings = null;

        /// <summary>
        /// Loads the discovery settings.
        /// </summary>
        internal void LoadDiscoverySettings()
        {

            // Don't continue if we don't have any paths
            if (XmlFileLocation == null)
                return;

            // Don't continue if we don't have any paths
            if (File.Exists(XmlFileLocation) == false)
                return;

            // XmlReaderSettings ignore processing instructions
            XmlReaderSettings xmlFileReaderSettings = new XmlReaderSettings
            {
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = true
            };

            // The reader is closed on each early return after creation; a new return path must
            // close it too or the file stays open.
            XmlReader xmlFileReader;

            try
            {
                xmlFileReader = XmlReader.Create(XmlFileLocation, xmlFileReaderSettings);
            }
            catch (System.IO.FileNotFoundException)
            {
                return;
            }

            try
            {
                // Load document and XmlReader
                _xDoc = XDocument.Load(xmlFileReader);
            }
            // Return if the XmlFile is empty/ file is invalid
            catch (System.Xml.XmlException)
            {
                xmlFileReader.Close();
                return;
            }


            // Get root
            _xRoot = _xDoc.Root;

            // Return if the root element does not have the expected name
            if (_xRoot.Name != RootElementName)
            {
                xmlFileReader.Close();
                return;
            }

            // Load and check schema version
            int version = GetAttributeValueAsInt(_xRoot, "version");
            // A missing or non-numeric version parses to -1 and is rejected, so such a file loads
            // no settings and no favourites.
            if (!IsValidSchemaVersion(version))
            {
                xmlFileReader.Close();
                return;
            }

            // Load connection settings (if we have any)
            XElement connectionSettings = _xRoot.Element(ConnectionSettingsRootElement);
            if (connectionSettings != null)
            {
                _connectionSettings = DiscoverySettings.LoadFromXml(connectionSettings);
            }
            
            // Only the first FavouriteDevice element is read; its children are handed to the drive
            // loader as one group.
            XElement favouriteDevice = _xRoot.Element(FavouriteDeviceRootElement);
            if (favouriteDevice != null)
            {
                FavouriteDrives = DiscoveredAndMonitoredDrive.LoadDrivesFromXElements(favouriteDevice);
            }
            
            // Closing happens only after all elements are read; XDocument.Load has already
            // buffered the tree, so the XElements stay usable.
            xmlFileReader.Close();
        }
        
        /// <summary>
        /// Rewrites the whole favourites element from the given list and saves the file; returns
        /// false on any save failure. An empty list leaves an empty FavouriteDevice element.
        /// </summary>
        public bool UpdateFavouriteConnections(List<IDiscoveredAndMonitoredDrive> discoveredAndMonitoredDrives)
        {
            // Don't continue if we don't have any paths
            if (XmlFileLocation == null)
                return false;

            // If no file then initialise XML object and _xRoot - They will be updated and written to file
            if (File.Exists(XmlFileLocation) == false)
                InitialiseXml();
            else // No need to initialise if file already exists
                LoadDiscoverySettings();

            // _xDoc stays null when an existing file is unreadable, has the wrong root or a
            // rejected version, so nothing is written over such a file.
            if (String.IsNullOrEmpty(XmlFileLocation) || _xDoc == null)
            {
                return false;
            }
            
            //try to find and update the element in favourite discovered drive store
            XElement newFavouriteDevice = _xRoot.Element(FavouriteDeviceRootElement);

            if (newFavouriteDevice == null)
            {
                newFavouriteDevice =
                new XElement(FavouriteDeviceRootElement);
                // Adding to _xRoot changes _xDoc directly, because _xRoot is its root element.
                _xRoot.Add(newFavouriteDevice);
            }
            else
            {
                //Clear existing list and re-build elements in favourite discovered drive
                newFavouriteDevice.RemoveAll();
            }

            IDeviceDiscovery deviceDiscovery = IoC.GetInstance<IDeviceDiscovery>();
            foreach (IDiscoveredAndMonitoredDrive drive in discoveredAndMonitoredDrives)
            {
                newFavouriteDevice.Add(DiscoveredAndMonitoredDrive.SaveDrivesToXmlElement(drive.CommsDiscoveredDrive));
            }
            
            // Ensure directory exists
            if (!Directory.Exists(Path.GetDirectoryName(XmlFileLocation)))
            {
                // The directory is created outside the try below, so a failure here throws to the
                // caller instead of returning false.
                Directory.CreateDirectory(Path.GetDirectoryName(XmlFileLocation));
            }
            
            // Every save exception returns false; the in-memory tree keeps the unsaved changes.
            try
            {
                // Save the file
                _xDoc.Save(XmlFileLocation);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                // Unknown/Other error
                return false;
            }

            return true;
        }
        

        /// <summary>
        /// Updates the connection settings in the xml file.
        /// </summary>
        /// <param name="newConnectionSettings">The connection settings.</param>
        /// <returns>
        /// True if file successfully saved, false otherwise.
        /// </returns>
        public bool UpdateConnectionSettings(DiscoverySettings newConnectionSettings)
        {
            // Don't continue if we don't have any paths
            if (XmlFileLocation == null)
                return false;

            // If no file then initialise XML object and _xRoot - They will be updated and written to file
            if (File.Exists(XmlFileLocation) == false)
            {
                InitialiseXml();
                // The cached settings are replaced before the save, so ConnectionSettings returns
                // the new value even when the save fails.
                _connectionSettings = newConnectionSettings;
            }
            else // No need to initialise if file already exists
            {
                LoadDiscoverySettings();
                _connectionSettings = newConnectionSettings;
            }

            if (String.IsNullOrEmpty(XmlFileLocation) || _xDoc == null)
            {
                return false;
            }
            
            //try to find and update
            AddOrReplaceElement(_xRoot,
                                DiscoverySettings.SaveToXml(
                                    newConnectionSettings));

            // Ensure directory exists
            if (!Directory.Exists(Path.GetDirectoryName(XmlFileLocation)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(XmlFileLocation));
            }

            try
            {
                // Save the file
                _xDoc.Save(XmlFileLocation);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                // Unknown/Other error
                return false;
            }

            return true;
        }


        /// <summary>
        /// Determines whether [is valid schema version] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>
        ///   <c>true</c> if [is valid schema version] [the specified version]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidSchemaVersion(int version)
        {
            return version >= MinSchemaVersion && version <= MaxSchemaVersion;
        }

        /// <summary>
        /// Adds the or replace element.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="element">The element.</param>
        private static void AddOrReplaceElement(XElement parent, XElement element)
        {
            // A null element is skipped without error, leaving the document unchanged.
            if (element != null)
            {
                // Try to find existing element

                XElement existingElement = FindExistingElementByAttributes(parent.Elements(element.Name),
                                                                           element);

                // Replace if found, add if not found
                if (existingElement != null)
                    existingElement.ReplaceWith(element);
                else
                    parent.Add(element);
            }
        }

        /// <summary>
        /// Finds the existing element by attributes.
        /// </summary>
        /// <param name="xElement">The x element.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static XElement FindExistingElementByAttributes(IEnumerable<XElement> xElement,
                                                                XElement element)
        {
            foreach (XElement retryTest in xElement)
            {

                bool isMatch = true;

                // Every attribute of the candidate must exist on the new element; a candidate
                // attribute the new element lacks makes Attribute return null and .Value throw.
                foreach (XAttribute attrib in retryTest.Attributes())
                {
                    if (element.Attribute(attrib.Name).Value != attrib.Value)
                        isMatch = false;
                }

                // A candidate with no attributes always matches, so the first such element of that
                // name is the one replaced.
                if (isMatch)
                    return retryTest;
            }

            return null;
        }

        /// <summary> Initialises the new XML object and xRoot. </summary>
        private void InitialiseXml()
        {
            // Initialise:
            // - XML object
            _xDoc = new XDocument();

            // - Root element
            XElement rootElement = new XElement(RootElementName,
                                                new XAttribute("version", SchemaVersion.ToString()));

            // Add root element to document
            _xDoc.Add(rootElement);

            // Save root element for future use
            _xRoot = rootElement;
        }

        /// <summary>
        /// Gets the attribute value as int.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns></returns>
        private static int GetAttributeValueAsInt(XElement node, XName attributeName, int fallback = -1)
        {
            // Used for the schema version; the -1 fallback lies below MinSchemaVersion, so a
            // missing attribute always fails validation.
            int result;

            // Attempt to parse the int value into the result variable
            // Return the result if successful, otherwise return the fallback value
            return int.TryParse(GetAttributeValue(node, attributeName), out result) ? result : fallback;
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns></returns>
        private static string GetAttributeValue(XElement node, XName attributeName, string fallback = "")
        {
            XAttribute attribute = node.Attribute(attributeName);

            return attribute != null ? attribute.Value : fallback;
        }
    }
}
