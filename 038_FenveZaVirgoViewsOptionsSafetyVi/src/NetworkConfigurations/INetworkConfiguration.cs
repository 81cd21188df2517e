using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    /// <summary>
    /// Defines the behaviour to be implemented in order to create a type containing a specific configuration
    /// </summary>
    public interface INetworkConfiguration
    {
        /// <summary>
        /// Gets the type of network described by this configuration
        /// </summary>
        NetworkType NetworkType { get; }

        /// <summary>
        /// Gets the input configuration
        /// </summary>
        int InputConfiguration { get; }

        /// <summary>
        /// Gets the output configuration
        /// </summary>
        int OutputConfiguration { get; }

        /// <summary>
        /// Gets or sets the fieldbus module
        /// </summary>
        IOption FieldbusModule { get; set; }
    }
}
