/*
 * Loads an XML project file into a Project and saves it back. Load checks the schema version and
 * copies the header fields. It then reads the optional MetaData, builds drives from the device
 * subfolders, picks the current device, and replays the Structure entries to rebuild the folder
 * and drive tree. Save writes the same sections. The tree is written breadth-first so that a
 * parent is always written before its children. Before the file is written, each serializable
 * child of the project is asked to store its own data. Drive entries in Structure never create
 * nodes; they only move a node already in the tree with that ID, so the device-loading step has to
 * run before Structure is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Project.Projects.ExtensionMethods;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.UI.Management;

namespace FenveZa.Virgo.Project.Projects.Serialization
{
    /// <summary>
    /// Reads and writes the project file.
    /// </summary>
    internal class ProjectSerializer
    {
        #region Locals
        /// <summary>
        /// Load rejects any file whose Version differs from this value and Save writes it, so
        /// changing it makes every existing file fail to load.
        /// </summary>
        private const int SchemaVersion = 1;
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Project _project;
        private XDocument _projectDoc;
        #endregion

        #region Construction and initialisation
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSerializer"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public ProjectSerializer(Project project)
        {
            IoC.SatisfyImports(this);
            _project = project;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the meta data read from the project file.
        /// </summary>
        public MetaData Meta { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Loads the project from the specified file.
        /// </summary>
        /// <param name="path">The project file path.</param>
        public void Load(string path)
        {
            // A missing file or malformed XML throws here, before the project is changed.
            _projectDoc = XDocument.Load(path);
            var document = _projectDoc;
            var projectFolder = Path.GetDirectoryName(path);

            int version;
            // A non-numeric Version, or any number other than SchemaVersion such as "2", ends
            // loading with FileFormatException before any project field is set.
            if (!int.TryParse(document.Element("Virgo.Project").Attribute("Version").Value, out version) || version != SchemaVersion)
            {
                throw new FileFormatException();
            }

            var root = document.Descendants("Virgo.Project").First();
            // The Guid attribute is required; a missing or malformed value throws, leaving the
            // project partly loaded.
            _project.Guid = new Guid(root.Attribute("Guid").Value);
            _project.CreationDateTime = GetCreationDateTime(root);

            // A blank or whitespace-only Name falls back to the file name, so
            // ".../Plant/Demo.proj" gives "Demo".
            var name = root.Element("Name")?.Value.Trim();
            if (string.IsNullOrEmpty(name))
            {
                name = Path.GetFileNameWithoutExtension(path);
            }
            _project.Name = name;
            // Unlike Name, these four elements are required; if one is missing, reading its Value
            // throws.
            _project.Description = root.Element("Description").Value;
            _project.Author = root.Element("Author").Value;
            _project.Notes = root.Element("Notes").Value;
            _project.Location = root.Element("Location").Value;

            // MetaData is optional; when it is absent, Meta keeps its previous value, which is
            // null for a new serializer.
            var metaDataElement = root.XPathSelectElement("MetaData");
            if (metaDataElement != null)
            {
                var serializer = new XmlSerializer(typeof(MetaData));
                Meta = (MetaData)serializer.Deserialize(metaDataElement.CreateReader());
            }

            var devicesElement = root.Element("Devices");
            if (devicesElement != null)
            {
                LoadDevices(projectFolder, devicesElement);

                // The current device is matched only against CTItem devices, by ObjectGuid; an
                // unparsable or unmatched value leaves CurrentDevice as it was.
                var current = devicesElement.Attribute("current")?.Value;
                Guid currentGuid;
                if (!string.IsNullOrEmpty(current) && Guid.TryParse(current, out currentGuid))
                {
                    var currentDevice = _project.Devices.FirstOrDefault(d => d is CTItem item && item.ObjectGuid == currentGuid);
                    if (currentDevice != null)
                    {
                        _project.CurrentDevice = currentDevice;
                    }
                }

                // The first device becomes current only when none was chosen, at least one device
                // exists, and no command is registered under that name.
                if (_project.CurrentDevice == null &&
                    _project.NumberOfDevices > 0 &&
                    IoC.GetInstance<ICommandManager>().Commands["OpenProjectOverviewCommand"] == null)
                {
                    _project.CurrentDevice = _project.Devices.First();
                }
            }

            // Entries are handled in document order and each lookup searches the tree built so
            // far, so a parent must appear before its children, as Save writes them.
            var structureElement = root.Element("Structure");
            if (structureElement != null)
            {
                var treeFactory = IoC.GetInstance<IProjectTreeFactory>();
                foreach (var element in structureElement.Elements())
                {
                    switch (element.Name.LocalName)
                    {
                        case "Folder":
                        {
                            // A folder without an Id cannot be referenced as a parent, so it is
                            // dropped.
                            var folderId = element.Attribute("Id")?.Value;
                            if (string.IsNullOrEmpty(folderId))
                            {
                                break;
                            }

                            var text = element.Attribute("Text")?.Value ?? "";
                            var folder = treeFactory.CreateProjectFolder(text) as VisualStructure;
                            if (folder == null)
                            {
                                break;
                            }
                            folder.ID = folderId;

                            // A folder with no Parent attribute goes directly under the top-level
                            // structure.
                            var parentGuid = element.Attribute("Parent")?.Value;
                            if (string.IsNullOrEmpty(parentGuid))
                            {
                                _project.VisualStructures.InsertChild(folder);
                                break;
                            }

                            // SingleOrDefault throws if two nodes share this ID; an unknown parent
                            // silently drops the folder.
                            var parent = _project.VisualStructures
                                .Traverse<VisualStructure>(i => i.Children)
                                .SingleOrDefault(vs => vs.ID == parentGuid);
                            if (parent != null)
                            {
                                parent.InsertChild(folder);
                            }
                            break;
                        }
                        case "Drive":
                        {
                            var driveId = element.Attribute("Id")?.Value;
                            if (string.IsNullOrEmpty(driveId))
                            {
                                break;
                            }

                            var parentGuid = element.Attribute("Parent")?.Value;
                            VisualStructure parent;
                            if (string.IsNullOrEmpty(parentGuid))
                            {
                                // With no Parent, the drive is moved to the top-level structure
                                // itself.
                                parent = _project.VisualStructures;
                            }
                            else
                            {
                                parent = _project.VisualStructures
                                    .Traverse<VisualStructure>(i => i.Children)
                                    .SingleOrDefault(vs => vs.ID == parentGuid);
                            }
                            if (parent == null)
                            {
                                break;
                            }

                            // The drive must already be in the tree with this ID; otherwise the
                            // entry is ignored.
                            var drive = _project.VisualStructures
                                .Traverse<VisualStructure>(i => i.Children)
                                .SingleOrDefault(vs => vs.ID == driveId);
                            if (drive == null)
                            {
                                break;
                            }

                            // The drive is detached from its current parent before being inserted,
                            // so it never ends up under two parents.
                            var index = drive.Parent.Children.IndexOf(drive);
                            if (index != -1)
                            {
                                drive.Parent.Children.RemoveAt(index);
                                parent.InsertChild(drive);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the project to the specified file.
        /// </summary>
        /// <param name="path">The project file path.</param>
        public void Save(string path)
        {
            // The Parent attribute is written only when the parent's ID is non-null; entries
            // without it are read by Load as top level. Parent itself must be non-null.
            XElement CreateXElement(string name, IVisualStructure visualStructure)
            {
                var element = new XElement(name, new XAttribute("Id", visualStructure.ID));
                if (visualStructure.Parent.ID != null)
                {
                    element.SetAttributeValue("Parent", visualStructure.Parent.ID);
                }
                // Only folders store Text; drives are identified by Id alone.
                if (visualStructure is IProjectFolderVisualStructure && !string.IsNullOrEmpty(visualStructure.Text))
                {
                    element.SetAttributeValue("Text", visualStructure.Text);
                }
                return element;
            }

            Requires.NotNull(path, "path");
            // When the folder cannot be created, the exception from creating it propagates and
            // nothing is written.
            if (!EnsureProjectFolderExists(path))
            {
                // Reached when the path has no folder part or the folder still does not exist, so
                // nothing is written and no error is raised.
                return;
            }

            var document = new XDocument();
            // An XAttribute built from a DateTime is written in XML date format, which
            // GetCreationDateTime reads back with DateTime.TryParse.
            var root = new XElement("Virgo.Project",
                new XAttribute("Version", SchemaVersion.ToString()),
                new XAttribute("Guid", _project.Guid.ToString()),
                new XAttribute("Creation", _project.CreationDateTime));

            // These elements are written in a different order from how Load reads them; Load looks
            // them up by name, so the order does not matter.
            root.Add(new XElement("Name", _project.Name));
            root.Add(new XElement("Notes", _project.Notes));
            root.Add(new XElement("Description", _project.Description));
            root.Add(new XElement("Author", _project.Author));
            root.Add(new XElement("Location", _project.Location));

            // Meta is serialized through XmlFragmentWriter, which leaves out the XML declaration
            // and the xsd/xsi namespace attributes, so the text parses as one element that can be
            // added to the root.
            var metaSerializer = new XmlSerializer(typeof(MetaData));
            var builder = new StringBuilder();
            var fragmentWriter = new XmlFragmentWriter(new StringWriter(builder));
            metaSerializer.Serialize(fragmentWriter, _project.Meta);
            root.Add(XElement.Parse(builder.ToString()));

            var devicesElement = new XElement("Devices");
            if (_project.CurrentDevice != null)
            {
                // The cast requires the current device to be a CTItem; any other type throws
                // InvalidCastException.
                devicesElement.Add(new XAttribute("current", ((CTItem)_project.CurrentDevice).ObjectGuid));
            }

            var structureElement = new XElement("Structure");
            // This is a breadth-first walk, and only folders are queued. For example, with root →
            // A → B and drive D under B, the output order is A, B, D, so every Parent has already
            // been written when Load reaches the child.
            var queue = new Queue<IVisualStructure>();
            queue.Enqueue(_project.VisualStructures);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                foreach (VisualStructure child in current.Children.Where(c => c is IProjectFolderVisualStructure || c is IDriveVisualStructure))
                {
                    var folder = child as IProjectFolderVisualStructure;
                    if (folder != null)
                    {
                        structureElement.Add(CreateXElement("Folder", folder));
                        queue.Enqueue(folder);
                        continue;
                    }

                    var drive = child as IDriveVisualStructure;
                    if (drive != null)
                    {
                        structureElement.Add(CreateXElement("Drive", drive));
                    }
                }
            }
            root.Add(structureElement);

            foreach (var device in _project.Devices)
            {
                var item = device as CTItem;
                if (item == null)
                {
                    continue;
                }

                // A device without a FilePath is logged and left out of the file. Location keeps
                // only the last path segment, so ".../Devices/Pump1" is stored as "Pump1", which
                // LoadDevices joins back onto the devices folder.
                if (!string.IsNullOrEmpty(item.FilePath))
                {
                    var location = new DirectoryInfo(item.FilePath).Name;
                    var deviceElement = new XElement("Device",
                        new XAttribute("Id", item.ObjectGuid),
                        new XAttribute("Type", device.Classifier.Product.Name),
                        new XAttribute("Name", device.DisplayName),
                        new XAttribute("Location", location));
                    devicesElement.Add(deviceElement);
                }
                else
                {
                    Logger.Error("ERROR - device found in project that hasn't got a path set. It won't be serialised to project file.");
                }
            }
            root.Add(devicesElement);
            document.Add(root);

            // Children receive the file path and the live root element, so anything they add to
            // the root is still written by document.Save below.
            var info = new SerializationInfo { BaseItem = _project };
            info.Metadata.Add("ProjectFilename", path);
            info.Metadata.Add("ProjectFileXmlRootElement", root);

            var projectFolder = Path.GetDirectoryName(path);
            var devicesFolder = Path.Combine(projectFolder, FilePaths.DevicesFolderName);
            // Devices are serialized into the devices folder, and only when their values come from
            // files; non-device children are serialized into the project folder.
            foreach (CTItem child in _project.Children)
            {
                var serializable = child as ISerializableItem;
                if (serializable == null)
                {
                    continue;
                }

                var childDevice = child as IDevice;
                if (childDevice != null)
                {
                    if (childDevice.ValueProvider is IFileValueProvider)
                    {
                        serializable.Serialise(info, devicesFolder);
                    }
                }
                else
                {
                    serializable.Serialise(info, projectFolder);
                }
            }

            // Child data has already been written by this point, so a failure here can leave the
            // child files newer than the project file.
            try
            {
                document.Save(path);
            }
            catch (UnauthorizedAccessException)
            {
                Logger.Error("Failed to save project file - unauthorised.");
                // Only an access error is turned into ProjectReadOnlyException; other IO errors
                // propagate unchanged.
                throw new ProjectReadOnlyException(_project);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns true at once when the file already exists. Returns false when the path has no
        /// folder part: "Demo.proj" gives an empty folder, so Save writes nothing.
        /// </summary>
        private static bool EnsureProjectFolderExists(string projectFilePath)
        {
            if (File.Exists(projectFilePath))
            {
                return true;
            }

            var folder = Path.GetDirectoryName(projectFilePath);
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }

            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to create folder");
                throw;
            }

            // CreateDirectory also succeeds when the folder already exists, so this returns true
            // for an existing folder.
            return Directory.Exists(folder);
        }

        /// <summary>
        /// Parses with the current culture. An unparsable value falls back to the load time, while
        /// a missing Creation attribute throws.
        /// </summary>
        private static DateTime GetCreationDateTime(XElement root)
        {
            Requires.NotNull(root, "root");

            DateTime creation;
            if (DateTime.TryParse(root.Attribute("Creation").Value, out creation))
            {
                return creation;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Drives are created in two passes: first the folders listed in the file, in file order,
        /// then any other subfolders of the devices folder.
        /// </summary>
        private void LoadDevices(string projectPath, XElement devicesRoot)
        {
            var driveFactory = IoC.GetInstance<IDriveFactory>();
            var devicesFolder = Path.Combine(projectPath, FilePaths.DevicesFolderName);
            // With no devices folder, no drives are created, even if the file lists Device
            // entries.
            if (!Directory.Exists(devicesFolder))
            {
                return;
            }

            var stopwatch = Stopwatch.StartNew();
            Logger.Info("Loading devices from {0}", devicesFolder);

            // The counter is shared across both passes, so two listed devices and one extra folder
            // get sort indexes 0, 1 and 2.
            var sortIndex = 0;
            var loadedFolders = new List<string>();
            foreach (var deviceElement in devicesRoot.Elements("Device"))
            {
                var location = deviceElement.Attribute("Location");
                var id = deviceElement.Attribute("Id")?.Value;
                if (location == null || string.IsNullOrEmpty(location.Value))
                {
                    continue;
                }

                // Entries whose folder no longer exists are skipped without logging.
                var deviceFolder = Path.Combine(devicesFolder, location.Value);
                if (!Directory.Exists(deviceFolder))
                {
                    continue;
                }

                // The folder is recorded before CreateDrive, so if the factory returns null for
                // it, the second pass does not try that folder again.
                loadedFolders.Add(deviceFolder);
                var drive = driveFactory.CreateDrive(_project, new DirectoryInfo(deviceFolder));
                if (drive != null)
                {
                    drive.SortIndex = sortIndex++;
                    Guid guid;
                    // Only a valid GUID overrides the ObjectGuid set by the factory; this is the
                    // value Load later matches against the current attribute.
                    if (!string.IsNullOrEmpty(id) && Guid.TryParse(id, out guid) && drive is CTItem)
                    {
                        ((CTItem)drive).ObjectGuid = guid;
                    }
                    _project.InternalAddDrive(drive);
                }
            }

            // Both passes build their paths from the same devicesFolder, and the comparison
            // ignores case, so a listed folder is not loaded twice.
            foreach (var folder in Directory.GetDirectories(devicesFolder, "*.*", SearchOption.TopDirectoryOnly))
            {
                if (loadedFolders.Contains(folder, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                Logger.Info("New device (not in project file): {0}", folder);
                var drive = driveFactory.CreateDrive(_project, new DirectoryInfo(folder));
                if (drive != null)
                {
                    drive.SortIndex = sortIndex++;
                    _project.InternalAddDrive(drive);
                }
            }

            Logger.Info("Completed loading devices in {0}ms", stopwatch.ElapsedMilliseconds);
        }
        #endregion
    }
}
