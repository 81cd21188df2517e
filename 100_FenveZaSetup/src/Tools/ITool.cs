/*
 * Declares a tool as something that exposes its tool info.
 */
namespace FenveZa.Setup.Tools {

    public interface ITool {
        IToolInfo ToolInfo { get; }
    }
}
