/*
 * A divider entry with the fixed text "--" and the name "SeparatorCommand"; its type is what makes
 * Command.Role return Separator.
 */
using System;

namespace FenveZa.ActivityShell.Commands
{
    public class SeparatorCommand : Command
    {
        public SeparatorCommand()
            : base("--", "SeparatorCommand", typeof(SeparatorCommand))
        {
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            throw new NotImplementedException();
        }
    }
}
