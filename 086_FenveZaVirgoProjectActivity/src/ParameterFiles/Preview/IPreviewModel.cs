namespace FenveZa.Virgo.ProjectActivity.ParameterFiles.Preview
{
    /// <summary>
    /// Describes a drive model.
    /// </summary>
    public interface IPreviewModel
    {
        /// <summary>
        /// Gets the model name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the model voltage.
        /// </summary>
        string Voltage { get; }

        /// <summary>
        /// Gets the model current as a string.
        /// </summary>
        string Current { get; }

        /// <summary>
        /// Gets the model's tool tip.
        /// </summary>
        string ToolTip { get; }
    }
}
