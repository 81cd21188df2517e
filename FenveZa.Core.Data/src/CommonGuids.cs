using System;

namespace FenveZa.Core.Data
{
    /// <summary>
    /// Fixed <see cref="CTItem.ObjectGuid"/> values of well-known items.
    /// </summary>
    public static class CommonGuids
    {
        /// <summary>
        /// The project item; an item whose ParentGuid is this sits directly in the project.
        /// </summary>
        public static readonly Guid Project = new Guid("{6E1F0C52-8B7A-4C3E-9D25-3A4F1B6C7D80}");
    }
}
