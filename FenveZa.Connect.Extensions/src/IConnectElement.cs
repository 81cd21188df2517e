using System;
using System.Windows.Media;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// An element of the project an extension can see: identity and picture.
    /// </summary>
    public interface IConnectElement
    {
        /// <summary>
        /// Guid of the underlying project item; Guid.Empty when there is none.
        /// </summary>
        Guid Guid { get; }

        ImageSource Image { get; }
    }
}
