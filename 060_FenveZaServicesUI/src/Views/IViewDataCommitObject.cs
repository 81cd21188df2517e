/*
 * Obsolete: a view exposing a commit command, whether its data was committed, and whether the
 * commit button is visible.
 */
using System;
using System.Windows.Input;

namespace FenveZa.Services.UI.Views
{
    [Obsolete("Use FenveZa.Data.ICommitData interface instead")]
    public interface IViewDataCommitObject
    {
        bool HasDataBeenCommitted { get; }
        bool CommitButtonVisible { get; }
        ICommand CommitCommand { get; }
    }
}
