using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Represents a single drive or device parameter which supports association
    /// </summary>
    public interface IParameter2 : IParameter
    {
        /// <summary>
        /// Gets a collection of referenced parameters
        /// </summary>
        ReadOnlyObservableCollection<IParameterAssociation> AssociatedParameters { get; }

        /// <summary>
        /// Gets a value indicating whether the parameter has been configured as
        /// a bit set parameter
        /// </summary>
        bool IsBitSet { get; }

        /// <summary>
        /// If the parameter has been configured as a bit set parameter, will
        /// contain the captions
        /// </summary>
        /// <remarks>
        /// Key is the bit position, Values are the captions
        /// </remarks>
        IReadOnlyDictionary<int, string> BitSetCaptions { get; }
    }
}
