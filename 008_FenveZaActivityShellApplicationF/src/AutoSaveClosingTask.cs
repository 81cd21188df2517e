/*
 * Registers, through MEF, a shutdown task that saves the injected recent-file manager's list and
 * then returns true.
 */
using FenveZa.ActivityShell.Application.Files;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Application.Files
{
  [Export(typeof(IApplicationShutdownTask))]
  internal class AutoSaveClosingTask : IApplicationShutdownTask
  {
    /// <summary>
    /// MEF sets this field on import; the null initializer only avoids the compiler's
    /// never-assigned warning.
    /// </summary>
    [Import]
    private IRecentFileManager _fileManager = null;

    public bool ExecuteApplicationShutdownTask()
    {
      _fileManager.Save();
      // True is returned whatever the save did.
      return true;
    }
  }
}
