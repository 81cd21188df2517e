/*
 * Splits a command line into positional arguments, kept as this list's own items in their original
 * order, and switches, which are parsed lazily from the full argument sequence into a
 * CommandLineOptions the first time Options is read. Current builds and caches one instance from
 * the process's own arguments. Parse and the constructors wrap any sequence, and Pop then consumes
 * positional arguments from the front.
 */
namespace FenveZa.Common.CommandLine
{
    using System;
    using System.Collections.Generic;

    public class CommandLineArgs : List<string>
    {
        private static CommandLineArgs _current;

        public IEnumerable<string> All { get; internal set; }

        public CommandLineArgs(string[] args)
            : this(args, false)
        {
        }

        public CommandLineArgs(IEnumerable<string> args, bool ignoreFirst)
        {
            this.All = args;

            IEnumerator<string> enumerator = args.GetEnumerator();

            // When ignoreFirst is set, one element is consumed before filtering, so {"app.exe",
            // "-v", "in.txt"} yields only "in.txt" as a positional item.
            if (ignoreFirst)
            {
                // move over the first one which in command lines is the executable name
                enumerator.MoveNext();
            }

            while (enumerator.MoveNext())
            {
                if (CommandLineOptions.IsOption(enumerator.Current))
                {
                    continue;
                }
                this.Add(enumerator.Current);
            }
        }

        public static CommandLineArgs Current
        {
            get { return _current ?? (_current = new CommandLineArgs(Environment.GetCommandLineArgs(), true)); }
        }

        public static CommandLineArgs Parse(IEnumerable<string> args, bool ignoreFirst)
        {
            return new CommandLineArgs(args, ignoreFirst);
        }

        private CommandLineOptions _options;

        public CommandLineOptions Options => _options ?? (_options = CommandLineOptions.Parse(this.All));

        public bool HasOption(string option)
        {
            return this.Options.Exists(option);
        }

        public bool HasOption(string option1, string option2)
        {
            return this.Options.Exists(option1) || this.Options.Exists(option2);
        }

        public string Pop()
        {
            // An empty list throws InvalidOperationException rather than returning null.
            if (this.Count <= 0)
            {
                throw new InvalidOperationException();
            }

            string temp = this[0];
            this.RemoveAt(0);
            return temp;
        }
    }
}
