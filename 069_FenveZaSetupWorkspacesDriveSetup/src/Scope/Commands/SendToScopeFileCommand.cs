/*
 * Places a set of parameters into the channels of one scope tool's definition and then opens that
 * tool. Each parameter goes to the first analog channel that is free or already holds it. A
 * parameter of size 1 that finds no analog slot tries the digital channels instead, and one that
 * fits nowhere is dropped. The header repeats the target tool's header, so the entry reads as that
 * tool's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Controls.Scope;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    internal class SendToScopeFileCommand : IToolCommand
    {
        public string InternalName => "SendToScopeFileCommand";

        public ICommand Command { get; }

        public object? Header { get; }

        public ScopeToolInfoBase? ToolInfo { get; }

        public System.Uri ImageUri => null;

        public int SortIndex => 200;

        internal SendToScopeFileCommand(ScopeToolInfoBase? scopeToolInfo)
        {
            this.ToolInfo = scopeToolInfo;
            this.Header = scopeToolInfo?.Header;

            this.Command = new DelegateCommand<object?>(this.OnSendToScope, this.OnCanSendToScope);
        }

        private bool OnCanSendToScope(object? arg)
        {
            // Any non-null argument enables the command; the argument's type is checked only when
            // the command runs.
            return arg != null;
        }

        public bool IsAvailable(object parameter)
        {
            return true;
        }

        public IEnumerable<IToolCommand> GetCommands(object parameter)
        {
            return System.Linq.Enumerable.Empty<IToolCommand>();
        }

        private void OnSendToScope(object? context)
        {
            if (context is ISendToCommandContext scopeContext)
            {
                // With no tool or no definition, no channel is changed and no tool is opened.
                var definition = ToolInfo?.ScopeDefinition;
                if (definition != null)
                {
                    foreach (IParameter parameter in scopeContext.Parameters)
                    {
                        // For example, when every analog slot holds other parameters, a size-1
                        // parameter lands in the first free digital slot, while a larger one is
                        // skipped.
                        if (!SetChannel(definition.AnalogChannels, parameter) && parameter.Size == 1)
                        {
                            SetChannel(definition.DigitalChannels, parameter);
                        }
                    }
                    // The tool is opened even if no parameter found a slot.
                    ToolInfo.WorkspaceDrive.OpenTool(ToolInfo);
                }
            }
        }

        private static bool SetChannel(IEnumerable<ChannelViewModel> channels, IParameter parameter)
        {
            foreach (ChannelViewModel channel in channels)
            {
                // Channels whose item is not a ParameterChannelItem are never used.
                if (channel.Item is ParameterChannelItem parameterChannel)
                {
                    // A channel that already holds this parameter is reused and enabled, unless an
                    // empty channel comes before it.
                    if (parameterChannel.Parameter == null || parameterChannel.Parameter == parameter)
                    {
                        parameterChannel.Parameter = parameter;
                        channel.Enabled = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
