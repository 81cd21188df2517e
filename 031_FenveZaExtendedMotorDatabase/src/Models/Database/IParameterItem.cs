using FenveZa.Parameters.Values;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// A class to hold parameter specific items of an entry
    /// </summary>
    public interface IParameterItem : IInfoNumericItem
    {
        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        /// <value>The name of the parameter.</value>
        string ParameterName { get; set; }

        /// <summary>
        /// Gets the PValue equivalent of the stored value.
        /// </summary>
        /// <value>The PValue equivalent of the stored value.</value>
        PValue PValue { get; }
    }
}
