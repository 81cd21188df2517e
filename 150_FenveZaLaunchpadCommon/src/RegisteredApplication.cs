using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Represents an external application registered on the Drive Explorer.
    /// </summary>
    /// <seealso cref="Localization"/>
    /// <seealso cref="SerializableVersion"/>
    public class RegisteredApplication
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisteredApplication"/> class.
        /// </summary>
        public RegisteredApplication()
        {
        }

        /// <summary>
        /// Initial value for the Category name.
        /// </summary>
        private string _category;

        /// <summary>
        /// Holds the implementation for the Command.
        /// </summary>
        private Command _command;

        /// <summary>
        /// Initial value for the Description.
        /// </summary>
        private string _description;

        /// <summary>
        /// Initial value for the list of device names to which this application is compatible.
        /// </summary>
        private List<string> _devices;

        /// <summary>
        /// Initial value for the Id.
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Stores a reference to the original image, as unmodified from the file.
        /// </summary>
        private Image _image;

        /// <summary>
        /// Stores a reference to a scaled preview image of the original, for easier display.
        /// </summary>
        private Image _imagePreview;

        /// <summary>
        /// Stores a reference to a grayscaled preview image, based on the original but with modifications for GUI display.
        /// </summary>
        private Image _imagePreviewGrayscale;

        /// <summary>
        /// Holds the implementation for the Localizations.
        /// </summary>
        private List<Localization> _localizations;

        /// <summary>
        /// Initial value for the Name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Initial value for the PackageId.
        /// </summary>
        private Guid _packageId;

        /// <summary>
        /// Holds the implementation for the Version.
        /// </summary>
        private SerializableVersion _version;

        /// <summary>
        /// Gets or sets the Category of this application as initially configured.
        /// </summary>
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Gets or sets the command that describes the behavior of this application.
        /// </summary>
        public Command Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Gets or sets the Description of this application as initially configured.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets or sets the list of device names with which this application is claimed to be compatible as initially configured.
        /// </summary>
        public List<string> Devices
        {
            get
            {
                return _devices;
            }
            set
            {
                _devices = value;
            }
        }

        /// <summary>
        /// Gets or sets the application identifier that represents this application after it is registered.
        /// </summary>
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the original image for the preview image of this application as initially configured.
        /// </summary>
        [XmlIgnore]
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Setting the image always rebuilds both previews, so the three images never drift
                // apart; assigning null clears the previews as well.
                _image = value;
                if (value == null)
                {
                    _imagePreview = null;
                    _imagePreviewGrayscale = null;
                    return;
                }

                // Create a scaled version of the image to serve as a small preview in case we need it and logically store it.
                _imagePreview = _image.Resize(16, 16);

                // Precalculate a Grayscaled bitmap for our use later also.
                _imagePreviewGrayscale = ImagePreview.Grayscale().ModifyAttributes(1.35f, 0.65f);
            }
        }

        /// <summary>
        /// Gets the scaled preview image, if any, that this application uses.
        /// </summary>
        public Image ImagePreview
        {
            get
            {
                return _imagePreview;
            }
        }

        /// <summary>
        /// Gets the grayscaled preview image, if any, that this application uses.
        /// </summary>
        public Image ImagePreviewGrayscale
        {
            get
            {
                return _imagePreviewGrayscale;
            }
        }

        /// <summary>
        /// Gets or sets the list of optional localized items describing this application.
        /// </summary>
        public List<Localization> Localizations
        {
            get
            {
                return _localizations;
            }
            set
            {
                _localizations = value;
            }
        }

        /// <summary>
        /// Gets or sets the Name of this application as initially configured.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the PackageId of this application as initially configured.
        /// </summary>
        public Guid PackageId
        {
            get
            {
                return _packageId;
            }
            set
            {
                _packageId = value;
            }
        }

        /// <summary>
        /// Gets or sets the serialized image bytes for serialization of this application image.
        /// </summary>
        /// <remarks>
        /// Serialization of an Image is complicated - the standard XML serializer can only serialize POCO (plain old C# objects).
        /// Image is a GDI+ object that is IDisposable and MarshalByRef, so it is not POCO and thus we
        /// need a different method to serialize it.  The preferred way to do it is to serialize it as bytes, using the PNG image format.
        /// PNG is supported natively by GDI+ and is the best for preserving transparency, so this is our best method.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [XmlElement("Image")]
        public byte[] SerializedImage
        {
            get
            {
                // Cannot serialize an empty image.
                if (_image == null) return null;

                // The bytes are built again from the image on every read of this property, so each
                // call encodes a new PNG.
                using (var ms = new MemoryStream())
                {
                    // Save the original image in PNG format to the memory stream.
                    _image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                    // Convert the memory stream to an array of bytes and return it.
                    return ms.ToArray();
                }
            }
            set
            {
                // We want to preserve the null value.
                if (value == null)
                {
                    Image = null;
                    return;
                }

                // This function handles deserialization.
                using (var ms = new MemoryStream(value))
                {
                    // The Bitmap is read while the stream is still open and copied, so the copy
                    // does not depend on the stream, which is disposed right after.
                    using (var loaded = new Bitmap(ms))
                    {
                        Image = new Bitmap(loaded);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the version number of this application.
        /// </summary>
        public SerializableVersion Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Returns true if the application command resource currently exists on the filesystem.
        /// </summary>
        /// <returns>True if the application exists, false otherwise.</returns>
        public bool Exists()
        {
            // Each check guards the next one, so Path.Combine is never handed a null or empty
            // part.
            if (Command == null) return false;
            if (string.IsNullOrEmpty(Command.EntryPoint)) return false;
            if (string.IsNullOrEmpty(Command.Location)) return false;
            // Relative locations are resolved against the process current directory, not against
            // the folder of the configuration file.
            return File.Exists(Path.Combine(Command.Location, Command.EntryPoint));
        }

        /// <summary>
        /// Fetches the category text for this Application.
        /// </summary>
        /// <returns>The category in the most culturally appropriate language if available, otherwise Category.</returns>
        public string GetLocaleCategory()
        {
            // A null Localizations list falls back to Category. The first entry that
            // matches either culture wins, so list order decides. For example, with "de" listed
            // before "de-AT", a user in "de-AT" gets "de".
            foreach (Localization localization in Localizations ?? new List<Localization>())
            {
                // Culture names are compared case-sensitively and exactly, so "EN-us" never
                // matches "en-US".
                if (string.Equals(localization.Culture, EnvironmentHelper.CurrentSpecificCulture) || string.Equals(localization.Culture, EnvironmentHelper.CurrentGeneralCulture))
                {
                    // A matching entry is returned even when its text is empty, so an empty
                    // translation hides the default Category.
                    return localization.Category;
                }
            }

            return Category;
        }

        /// <summary>
        /// Fetches the description text for this Application.
        /// </summary>
        /// <returns>The description in the most culturally appropriate language if available, otherwise Description.</returns>
        public string GetLocaleDescription()
        {
            // Matches cultures the same way as GetLocaleCategory, so the same entry order rules
            // apply.
            foreach (Localization localization in Localizations ?? new List<Localization>())
            {
                if (string.Equals(localization.Culture, EnvironmentHelper.CurrentSpecificCulture) || string.Equals(localization.Culture, EnvironmentHelper.CurrentGeneralCulture))
                {
                    return localization.Description;
                }
            }

            return Description;
        }

        /// <summary>
        /// Fetches the name text for this Application.
        /// </summary>
        /// <returns>The name in the most culturally appropriate language if available, otherwise Name.</returns>
        public string GetLocaleName()
        {
            // Matches cultures the same way as GetLocaleCategory. ToString depends on this method,
            // so a null Localizations list falls back to Name.
            foreach (Localization localization in Localizations ?? new List<Localization>())
            {
                if (string.Equals(localization.Culture, EnvironmentHelper.CurrentSpecificCulture) || string.Equals(localization.Culture, EnvironmentHelper.CurrentGeneralCulture))
                {
                    return localization.Name;
                }
            }

            return Name;
        }

        /// <summary>
        /// Saves this configuration instance to the specified file.
        /// </summary>
        /// <param name="filename">The filename to save it to.</param>
        public void Save(string filename)
        {
            var x = new XmlSerializer(typeof(RegisteredApplication));
            // StreamWriter creates the file or overwrites it, and fails if the folder does not
            // exist.
            using (var writer = new StreamWriter(filename))
            {
                x.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Returns a String that represents this application.
        /// </summary>
        /// <returns>The best culturally appropriate name for this item as a string.</returns>
        public override string ToString()
        {
            return GetLocaleName();
        }

        /// <summary>
        /// Makes sure this instance passes integrity quota before registering.
        /// </summary>
        /// <returns>True if this application configuration file looks valid, otherwise false.</returns>
        public bool Validate()
        {
            // Location, Category, Devices and the image are not required to pass. Exists checks
            // Location separately.
            if (Command == null) return false;
            if (string.IsNullOrEmpty(Command.EntryPoint)) return false;
            if (string.IsNullOrEmpty(Description)) return false;
            // Guid.Empty is treated as unset for both Id and PackageId.
            if (Id == Guid.Empty) return false;
            if (string.IsNullOrEmpty(Name)) return false;
            if (PackageId == Guid.Empty) return false;
            if (Version == null) return false;

            // All good.
            return true;
        }

        /// <summary>
        /// Loads a configuration for a registered application from the specified file.
        /// </summary>
        /// <param name="filename">The filename to load it from.</param>
        /// <returns>A fully qualified instance of RegisteredApplication.</returns>
        /// <exception cref="System.Exception">
        /// The configuration item does not exist or could not be deserialized.
        /// </exception>
        public static RegisteredApplication Load(string filename)
        {
            var x = new XmlSerializer(typeof(RegisteredApplication));
            using (var reader = new StreamReader(filename))
            {
                return (RegisteredApplication)x.Deserialize(reader);
            }
        }

        /// <summary>
        /// Attempts to load a configuration for a registered application from the specified file, returning false if not able to without throwing an exception.
        /// </summary>
        /// <param name="filename">The filename to load it from.</param>
        /// <param name="application">A fully qualified instance of RegisteredApplication if true is returned.</param>
        /// <returns>True if the configuration application was loaded.</returns>
        public static bool TryLoad(string filename, out RegisteredApplication application)
        {
            // Any failure, such as a missing file, bad XML or an unreadable image, is turned into
            // a false result.
            try
            {
                application = Load(filename);
                return true;
            }
            catch (Exception)
            {
                application = null;
                return false;
            }
        }
    }
}
