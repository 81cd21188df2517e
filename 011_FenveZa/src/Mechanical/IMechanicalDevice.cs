using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Mechanical
{
    /// <summary>
    /// A motor, feedback device or brake from the mechanical device database.
    /// </summary>
    public interface IMechanicalDevice : INotifyPropertyChanged
    {
        MechanicalDeviceType Type { get; }

        string Model { get; }

        string Manufacturer { get; }

        string UniqueIdentifier { get; }

        bool IsCustom { get; }

        IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source);

        /// <summary>
        /// True for an entry built here and not yet in a database.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// The entry's items (parameters and information); the feedback page applies the items an encoder has.
        /// </summary>
        IEnumerable<IMechanicalDeviceItem> Items { get; }
    }
}
