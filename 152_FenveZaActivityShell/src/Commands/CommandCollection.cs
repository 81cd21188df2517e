/*
 * A list of commands with lookup by Name. The string indexer returns the first command whose Name
 * matches exactly, case-sensitively, or null for a null, empty or unmatched name. Contains(string)
 * is true only when that lookup finds a command.
 */
using System.Collections.Generic;

namespace FenveZa.ActivityShell.Commands
{
    public class CommandCollection : List<Command>
    {
        public CommandCollection()
        {
        }

        public Command this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                foreach (Command command in this)
                {
                    if (name.Equals(command.Name))
                    {
                        return command;
                    }
                }

                return null;
            }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }
    }
}
