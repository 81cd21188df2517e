/*
 * Exported startup entry point: Start passes the imported boot container to a new shell
 * application, whose constructor carries out the entire startup sequence.
 */
using FenveZa.Core;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace FenveZa.ActivityShell.Application
{
    [Export(typeof(IApplicationStartup))]
    public class ActivityShellStarter : IApplicationStartup
    {
        [Import]
        private CompositionContainer _bootMEFContainer;

        public void Start()
        {
            new ActivityShellApplication(_bootMEFContainer);
        }
    }
}
