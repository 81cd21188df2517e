/*
 * Holds the three strings needed to start a process; constructors fill any omitted value with an
 * empty string, and each property reads or replaces its field without checks.
 */
namespace FenveZa.Launchpad.Common
{
    public class Command
    {
        private string _entryPoint;
        private string _location;
        private string _parameters;
        /// <summary>
        /// Chains to the three-argument constructor so every field starts as an empty string rather
        /// than null.
        /// </summary>
        private Command():this(string.Empty, string.Empty, string.Empty)
        {
        }
        /// <summary>
        /// Describes a process to launch: the entry point, the folder it lives in
        /// and the parameters passed to it.
        /// </summary>
        public Command(string entryPoint, string location)
            : this(entryPoint, location, string.Empty)
        {
        }

        /// <summary>
        /// Stores the arguments as given; nulls are kept, not replaced with empty strings.
        /// </summary>
        public Command(string entryPoint, string location, string paramters)
        {
            _entryPoint = entryPoint;
            _location = location;
            _parameters = paramters;
        }

        public string EntryPoint
        {
            get { return _entryPoint; }
            set { _entryPoint = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
    }
}
