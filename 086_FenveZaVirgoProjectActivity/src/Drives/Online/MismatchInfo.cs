using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// A data object containing a pair of device objects and a list of mismatch info items.
    /// </summary>
    public sealed class DeviceDifferenceInfo
    {
        #region Properties (4)
        /// <summary>
        /// Returns the first device in the difference.
        /// </summary>
        public IDevice Device1 { get; private set; }

        /// <summary>
        /// Returns the second device in the difference.
        /// </summary>
        public IDevice Device2 { get; private set; }

        /// <summary>
        /// Returns the items contain the Device1 and Device2 values and the various flags defining their outcomes.
        /// </summary>
        public List<DeviceDifferenceItem> Items { get; private set; }

        /// <summary>
        /// Determines whether there are any difference at all between the two devices.
        /// </summary>
        public bool AnyDifferences
        {
            // Throws if Items was constructed as null; an empty list means the devices match.
            get { return Items.Count > 0; }
        }

        /// <summary>
        /// Determines whether all the mismatch items are resolvable.
        /// </summary>
        public bool Resolvable
        {
            // An empty list counts as resolvable, since no items fail.
            get { return !Items.Any(x => x.Resolvable == false); }
        }
        #endregion Properties

        /// <summary> 
        /// Initializes a new instance of the <see cref="DeviceDifferenceInfo"/> class.
        /// </summary>
        public DeviceDifferenceInfo(IDevice device1, IDevice device2, List<DeviceDifferenceItem> items)
        {
            Device1 = device1;
            Device2 = device2;
            Items = items;
        }
    }

    /// <summary>
    /// A class defining a single mismatch between two devices.
    /// </summary>
    public class DeviceDifferenceItem
    {
        /// <summary>
        /// Gets or sets the type of mismatch defined.
        /// </summary>
        public DeviceDifferenceType MismatchType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item is resolvable.
        /// </summary>
        public bool Resolvable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is possible to resolve this item by changing Device1.
        /// </summary>
        public bool CanMakeDevice1Match { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is possible to resolve this item by changing Device2.
        /// </summary>
        public bool CanMakeDevice2Match { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item can be ignored.
        /// </summary>
        public bool CanIgnore { get; set; }

        /// <summary>
        /// Gets or sets the slot number of the mismatch.
        /// </summary>
        public int SlotNumber { get; set; }

        /// <summary>
        /// Gets or sets the device 1 value.
        /// </summary>
        public string Device1Value { get; set; }

        /// <summary>
        /// Gets or sets the device 2 value.
        /// </summary>
        public string Device2Value { get; set; }
    }
}
