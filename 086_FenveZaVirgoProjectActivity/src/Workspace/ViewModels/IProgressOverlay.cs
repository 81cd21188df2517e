/*
 * A progress overlay started with a title and an optional subtitle, which takes messages appended
 * inline or as lines and is stopped with Stop. IsManuallyClosable controls closing by hand, and
 * ThrowIfCancellationRequested is exposed alongside.
 */
namespace FenveZa.Virgo.ProjectActivity.Workspace.ViewModels
{ 
    public interface IProgressOverlay
    {
        #region Properties

        bool IsManuallyClosable { get; set; }

        #endregion

        #region Methods

        void Start(string title);

        void Start(string title, string subtitle);

        void AppendProgress(string message);

        void AppendProgressLine(string message);

        void ThrowIfCancellationRequested();

        void Stop();

        #endregion
    }
}
