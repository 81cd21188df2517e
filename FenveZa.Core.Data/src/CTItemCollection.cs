using System.Collections.Generic;

namespace FenveZa.Core.Data
{
    /// <summary>
    /// The child items of a <see cref="CTItem"/>.
    /// </summary>
    public class CTItemCollection : List<CTItem>
    {
    }
}
