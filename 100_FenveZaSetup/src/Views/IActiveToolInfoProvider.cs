/*
 * Declares an object that exposes the active tool's info.
 */
namespace FenveZa.Setup.Views {

    using FenveZa.Setup.Tools;
    public interface IActiveToolInfoProvider {
        IToolInfo ActiveTool { get; }
    }
}
