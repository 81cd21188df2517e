/*
 * Parses switches of the form /name, -name, /name:value or -name=value into a map from lower-cased
 * name to value string, ignoring every other argument. Repeated switches with values are joined
 * with ';'. The Get, GetInt, indexer and Exists lookups lower-case the requested name, so lookups
 * ignore case.
 */
namespace FenveZa.Common.CommandLine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class CommandLineOptions : IEnumerable<KeyValuePair<string, string>>
    {
        public static char[] OptionDeliminators = new char[] { '/', '-' };

        private readonly Dictionary<string, string> _options = new Dictionary<string, string>();

        public static CommandLineOptions Parse(IEnumerable<string> args)
        {
            CommandLineOptions options = new CommandLineOptions();
            foreach (string arg in args)
            {
                options.AddArg(arg);
            }
            return options;
        }

        public void AddArg(string arg)
        {
            if (!IsOption(arg))
            {
                return;
            }

            int indexOfColon = arg.IndexOf(':');
            int indexOfEquals = arg.IndexOf('=');
            // The delimiter is whichever of ':' and '=' comes first. If only one is present, its
            // index is used; if neither is, the result is -1. For example, "-out=a:b" gives colon
            // 6 and equals 4, so the delimiter is 4.
            int indexOfDelim = indexOfColon > 0 && indexOfEquals > 0 ? Math.Min(indexOfColon, indexOfEquals) : indexOfColon > 0 ? indexOfColon : indexOfEquals;

            string option;
            string value = String.Empty;
            // A delimiter at index 1, as in "-:x", does not count, so the whole text after the
            // prefix becomes the name and the value is empty.
            if (indexOfDelim > 1 )
            {
                option = arg.Substring(1, indexOfDelim - 1).ToLower();
                value = arg.Substring(indexOfDelim + 1);
            }
            else
            {
                option = arg.Substring(1).ToLower();
            }

            // The first occurrence is stored even with an empty value. Later occurrences only
            // append, so "-d=1" then "-d=2" gives "1;2", and a later bare "-d" changes nothing.
            if (!this._options.ContainsKey(option))
            {
                this._options.Add(option, value);
            }
            else if (!String.IsNullOrEmpty(value))
            {
                // multiple options with same flag format options1=1;option2=2 (etc)
                this._options[option] = this._options[option] + ";" + value;
            }
        }

        public string Get(string name, string fallback = null)
        {
            return this._options.TryGetValue(name.ToLower(), out string value) ? value : fallback;
        }

        public int GetInt(string name, int fallback = 0)
        {
            var stringValue = this.Get(name);
            // A missing option, an empty value and a non-numeric value all yield fallback.
            if (!int.TryParse(stringValue, out int value))
            {
                return fallback;
            }
            return value;
        }

        public string this[string name]
        {
            get
            {
                this._options.TryGetValue(name.ToLower(), out string value);
                return value;
            }
        }

        public bool Exists(string name)
        {
            return this._options.ContainsKey(name.ToLower());
        }

        public static bool IsOption(string arg)
        {
            // A lone "/" or "-" is not an option, because at least one character must follow the
            // prefix.
            return arg.Length > 1 && Array.IndexOf(OptionDeliminators, arg[0]) > -1;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return this._options.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._options.GetEnumerator();
        }
    }
}
