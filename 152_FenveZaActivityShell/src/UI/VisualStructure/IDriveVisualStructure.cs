/*
 * Visual structure that also exposes an associated IDevice through Device.
 */
using FenveZa.Devices;

namespace FenveZa.ActivityShell.UI.VisualStructure
{

    public interface IDriveVisualStructure : IVisualStructure
    {
        IDevice Device { get; }
    }
}
