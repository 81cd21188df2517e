/*
 * Declares the handler signature for reporting a new configuration state, with no sender.
 */
namespace FenveZa.Devices
{
    public delegate void ConfigurationStateChanged(ConfigurationState state);
}
