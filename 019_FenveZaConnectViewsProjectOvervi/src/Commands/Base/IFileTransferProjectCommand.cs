/*
 * Project command that also takes a source file and can be cancelled.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    public interface IFileTransferProjectCommand : IProjectCommand
    {
        string SourceFilePath { get; set; }
        bool HasValidSourceFile { get; }
        void Cancel();
    }
}
