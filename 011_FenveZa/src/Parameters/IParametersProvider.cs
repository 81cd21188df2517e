namespace FenveZa.Parameters
{
    /// <summary>
    /// Represents a class that manages a set of parameters
    /// </summary>
    public interface IParametersProvider
    {
        /// <summary>
        /// The managed parameter set.
        /// </summary>
        IParameters Parameters { get; }
    }
}
