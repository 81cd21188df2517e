namespace FenveZa.Virgo.ProjectActivity.ParameterFiles.Preview
{
    using FenveZa.Devices;

    /// <summary>
    /// Describes a drive for parameter data.
    /// </summary>
    public interface IPreviewDrive
    {
        /// <summary>
        /// Gets the drive's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the drive's classifier.
        /// </summary>
        IClassifier Classifier { get; }

        /// <summary>
        /// Gets the drive's mode.
        /// </summary>
        IMode Mode { get; }

        /// <summary>
        /// Gets the drive's region.
        /// </summary>
        IRegion Region { get; }
        
        /// <summary>
        /// Gets the drive's model.
        /// </summary>
        IPreviewModel Model { get; }
    }
}
