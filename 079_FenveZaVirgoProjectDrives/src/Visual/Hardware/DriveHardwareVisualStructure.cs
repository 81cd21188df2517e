using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Visual.Hardware
{
    /// <summary>
    /// The visual structure representing the drive slot
    /// </summary>
    public sealed class DriveHardwareVisualStructure : VisualStructure
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveHardwareVisualStructure"/> class.
        /// </summary>
        /// <param name="drive">Drive for which to create a visual representation.</param>
        public DriveHardwareVisualStructure(IDevice drive)
        {
            // The node reuses the drive object itself as its data object, and the text is the
            // classifier's device name.
            this.Text = drive.Classifier.DeviceName;
            this.ToolTip = SR.DriveToolTip;

            this.DataObject = drive;

            this.ImageUri = CreateUri(drive);

            this.Device = drive;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        public IDevice Device { get; private set; }

        // Build the URI for the power stage image     
        private static System.Uri CreateUri(IDevice drive)
        {
            // A null or empty image path leaves the node with no image, logged as a warning.
            var imagePath = drive.Image;

            try
            {
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // Path must form an absolute URI; a relative or malformed value throws, is
                    // logged, and the method falls through to return null.
                    return new System.Uri(imagePath);
                }   
                else     
                {
                    Logger.Warn("Classifier '{0}' has no image path", drive.Classifier);                                 
                }
            }
            catch (System.Exception e)
            {
                // Warn and fall through.  This is likely the result of a buggy classifier.
                Logger.Warn(e, "Classifier '{0}' has invalid image path: {1}", drive.Classifier, imagePath);
            }

            return null;
        }    
    }
}
