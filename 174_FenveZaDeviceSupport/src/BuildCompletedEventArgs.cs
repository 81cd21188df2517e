/*
 * Carries the outcome of a build to event handlers: whether it was built, and an optional
 * exception.
 */
namespace FenveZa.DeviceSupport;

public class BuildCompletedEventArgs : System.EventArgs
{
    public BuildCompletedEventArgs(bool isBuilt, System.Exception error = null)
    {
        IsBuilt = isBuilt;
        Error = error;
    }

    public System.Exception Error { get; }

    public bool IsBuilt { get; }
}
