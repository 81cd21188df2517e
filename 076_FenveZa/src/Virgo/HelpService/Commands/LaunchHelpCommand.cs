/*
 * F1 command that shows help for a subject taken from the command context. The subject is chosen
 * in this order: an explicit parameter, then the keyboard-focused element when the sender is a
 * DependencyObject, then the current selection. Both availability and enabled state ask the help
 * service whether any provider has help for that subject. Executing the command also brings the
 * help panel into view.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.Virgo.HelpService.Commands {

    [ExportCommand]
    public class LaunchHelpCommand : HelpCommand {

        public LaunchHelpCommand()
            : base(ApplicationCommands.Help.Text, "LaunchHelpCommand", typeof(HelpCommand), ApplicationCommands.Help.Text) {
            this.InputGestures.Add(new KeyGesture(Key.F1));
        }

        /// <summary>
        /// Resolved lazily, on the first GetSubject call that reaches the selection fallback.
        /// </summary>
        [Import]
        public Lazy<ISelectionManager> _selectionManager;

        protected override bool OnIsAvailable(CommandContext commandContext) {
            return this.HelpService.IsHelpAvailableForObject(this.GetSubject(commandContext));
        }

        protected override bool OnCanExecute(CommandContext commandContext) {
            return this.HelpService.IsHelpAvailableForObject(this.GetSubject(commandContext));
        }

        protected override void OnExecute(CommandContext commandContext) {
            this.HelpService.ShowHelp(this.GetSubject(commandContext), true);
        }

        private object GetSubject(CommandContext context) {
           
            if (context.Parameter != null) {
                return context.Parameter;
            }
            if (context.Sender is DependencyObject) {
                var focused = Keyboard.FocusedElement;
                if (focused != null) {
                    return focused;
                }
            }
            // If the manager offers no selection, the subject is null and the help service reports
            // that no help is available.
            if (_selectionManager.Value is ISelectionProvider selectionProvider) {
                return selectionProvider.CurrentSelection;
            }
            return null;
        }
    }
}
