using System.Collections.Generic;

namespace FenveZa.Core.Data
{
    /// <summary>
    /// What an <see cref="ISerializableItem"/> is saved or loaded with: the item being saved or
    /// loaded from (a project, a parameter file...) and named extra values.
    /// </summary>
    public class SerializationInfo
    {
        public object BaseItem { get; set; }

        public Dictionary<string, object> Metadata { get; } = new Dictionary<string, object>();
    }
}
