using System.Collections.Generic;

namespace FenveZa.Mechanical
{
    /// <summary>
    /// Lists the identifiers of the mechanical devices that go with this one.
    /// </summary>
    public interface IAssociatedMechanicalDevices
    {
        IList<string> AssociatedMechanicalDevices { get; }
    }
}
