/*
 * Handles the send-to-scope action for a set of parameters by choosing a target scope tool and
 * handing the context to SendToScopeFileCommand. It prefers the first created scope tool on the
 * drive that is not the performance tuning tool. Failing that, it uses the first ScopeToolInfo
 * among the drive's tools; with neither, nothing happens.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Controls.Scope;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    internal class SendToScopeCommand : IToolCommandWithSubCommands
    {
        public string InternalName => "SendToScopeCommand";

        /// <summary>
        /// The command is static and has no can-execute check, so it is always enabled;
        /// OnAddToScope ignores any argument that is not an ISendToCommandContext.
        /// </summary>
        public ICommand Command { get; } = new DelegateCommand<object>(OnAddToScope);

        public object Header => SR.SendToScopeCommand_Header;

        public System.Uri ImageUri => null;

        public int SortIndex => 100;

        private static void OnAddToScope(object parameter)
        {
            if (parameter is ISendToCommandContext context)
            {
                ScopeToolInfoBase? scopeToolInfo = GetExistingScopeTools(context).FirstOrDefault() ?? context.WorkspaceDrive.Tools.Tools.FirstOrDefault(t => t is ScopeToolInfo) as ScopeToolInfoBase;

                if (scopeToolInfo != null)
                {
                    new SendToScopeFileCommand(scopeToolInfo).Command.Execute(context);
                }
            }
        }

        private static IEnumerable<ScopeToolInfoBase> GetExistingScopeTools(ISendToCommandContext context)
        {
            // The performance tuning tool is excluded by its exact type, so its scope never
            // receives parameters sent this way.
            return context.WorkspaceDrive.Tools.Tools.OfType<ScopeToolInfoBase>().Where(t => t.IsToolCreated && t.GetType() != typeof(PerformanceTuningToolInfo));
        }

        public bool IsAvailable(object parameter)
        {
            return parameter is ISendToCommandContext;
        }

        public IEnumerable<IToolCommand> GetCommands(object parameter)
        {
            // No sub-commands are offered.
            return System.Linq.Enumerable.Empty<IToolCommand>();
        }
    }
}
