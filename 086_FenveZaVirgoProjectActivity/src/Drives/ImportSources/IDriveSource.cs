using System;

namespace FenveZa.Virgo.ProjectActivity.Drives.ImportSources
{
    /// <summary>
    /// Source a user can include in or exclude from an import. Sources may decorate another source,
    /// reachable through InnerSource, which is null when nothing is wrapped.
    /// </summary>
    public interface IDriveSource
    {
        /// <summary>
        /// Occurs after the <see cref="IsSourceIncluded"/> property has changed.
        /// </summary>
        event EventHandler IsSourceIncludedChanged;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDriveSource"/> is included in the import.  
        /// </summary>
        bool IsSourceIncluded { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDriveSource"/> should be highlighted in the UI.
        /// </summary>
        bool IsHighlighted { get; set; }
        /// <summary>
        /// Gets a value indicating the inner <see cref="IDriveSource"/> that this <see cref="IDriveSource"/> decorates, or <see langword="null"/> if this instance does not have an inner source.
        /// </summary>
        object InnerSource { get; }
    }
}
