/*
 * Fills a WPF context menu with file commands for the host's current selection. One
 * SendToFileCommandContext is built from the host and passed to the command manager. Only
 * container commands, shown as submenus, and the remove command become menu entries. Child
 * commands are routed through LocalExecute and LocalCanExecute so that each one runs against that
 * same context.
 */
using System.Windows.Controls;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewModels;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Files
{
    /// <summary>
    /// Helper class that encapsulates common functionality related with generating a context menu that each host can use to show a context menu
    /// </summary>
    internal class ListingToFileHelper
    {
        internal static void BuildContextMenu(ContextMenu contextMenu, MainViewModel hostViewModel)
        {
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
            }
            // Clearing first lets the same menu be rebuilt on each call without duplicating
            // entries.
            contextMenu.Items.Clear();

            // The associated object becomes null here if it is not an IDevice.
            var context = new SendToFileCommandContext(hostViewModel.AssociatedObject as IDevice, hostViewModel.ViewModel.SelectedItems, hostViewModel);        

            var cmdManager = IoC.GetInstance<ICommandManager>();
            foreach (var command in cmdManager.GetAvailableCommands(context, false))
            {
                var item = new MenuItem() { Header = command.Text, Command = command, CommandParameter = context };
                var container = command as ContainerCommand;
                // Commands that are neither containers nor RemoveFromFileCommand get no menu
                // entry.
                if (container != null)
                {
                    foreach (var child in container.Children)
                    {
                        // The tuple pairs the shared context with the child because a
                        // DelegateCommand passes only its CommandParameter to the handlers.
                        item.Items.Add(new MenuItem() { Header = child.Text, Command = new DelegateCommand<(SendToFileCommandContext, Command)>(LocalExecute, LocalCanExecute), CommandParameter = (context, child) });
                    }
                    contextMenu.Items.Add(item);
                }
                else if (command is RemoveFromFileCommand)
                {
                    contextMenu.Items.Add(item);
                }
            }

        }


        private static bool LocalCanExecute((SendToFileCommandContext, Command)  parameter)
        {
            return parameter.Item2.CanExecute(parameter.Item1);
        }

        private static void LocalExecute((SendToFileCommandContext, Command) parameter)
        {
            parameter.Item2.Execute(parameter.Item1);
        }

    }
}
