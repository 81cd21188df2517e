using FenveZa.Parameters;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A parameter of menu 0. Its database entry is bound to a parameter of another menu of the
    /// device, and block reads and writes of menu 0 go to that parameter.
    /// </summary>
    public class ParameterMenu0 : Parameter
    {
        internal ParameterMenu0(MenuBase menu, DatabaseServices.Parameter databaseParameter, IParameter parameter)
            : base(menu, databaseParameter)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// The parameter this one stands for, null when the device does not have it.
        /// </summary>
        internal IParameter Parameter { get; private set; }
    }
}
