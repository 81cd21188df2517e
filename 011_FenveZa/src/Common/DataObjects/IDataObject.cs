using System.Collections.Generic;

namespace FenveZa.Common.DataObjects
{
    /// <summary>
    /// A node of a data object tree: at most one parent and a list of children.
    /// </summary>
    public interface IDataObject
    {
        IDataObject Parent { get; }

        IEnumerable<IDataObject> Children { get; }

        /// <summary>
        /// Sets the parent once; null clears it. Returns false when the parent is refused.
        /// </summary>
        bool SetParent(IDataObject parent);
    }
}
