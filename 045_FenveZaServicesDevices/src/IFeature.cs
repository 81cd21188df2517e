namespace FenveZa.Services.Devices
{
    using ActivityShell.Commands;
    using System;

    /// <summary>
    /// A plugin feature: it has a display name, a Guid identity and the commands it contributes,
    /// and it is set up through Initialise.
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        Guid Guid { get; }

        /// <summary>
        /// Gets the feature commands.
        /// </summary>
        /// <value>
        /// The feature commands.
        /// </value>
        CommandCollection FeatureCommands { get; }

        /// <summary>
        /// Initialises the feature.
        /// </summary>
        void Initialise();
    }
}
