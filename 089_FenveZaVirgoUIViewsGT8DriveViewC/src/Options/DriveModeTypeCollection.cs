namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A collection of drive modes.
    /// </summary>
    public class DriveModeTypeCollection : Collection<DriveModeType>
    {
        /// <summary>
        /// Creates a new DriveModeTypeCollection.
        /// </summary>
        public DriveModeTypeCollection()
        {
        }

        /// <summary>
        /// Creates a new DriveModeTypeCollection with explicit DriveMode options.
        /// </summary>
        /// <param name="driveModes">A collection enumerating the various DriveModeTypes</param>
        public DriveModeTypeCollection(IEnumerable<DriveModeType> driveModes)
        {
            // Go through each item, and append onto this collection.
            foreach (DriveModeType dType in driveModes)
            {
                // Items keep the source sequence's order. A null sequence throws here, and an
                // empty one gives an empty collection.
                this.Add(dType);
            }
        }
    }
}
