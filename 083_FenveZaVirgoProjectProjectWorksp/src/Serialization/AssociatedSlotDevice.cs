/*
 * Pairs the object GUID of a parent drive with a slot number, so that a saved view can be pointed
 * back at a device sitting in that slot. It holds only these two settable values. The
 * parameterless constructor lets the JSON serializer create an instance and then fill the
 * properties from the file.
 */
using System;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Serialization
{
    /// <summary>
    /// Class for serialization only, add more properties if needed to identify specific slot devices
    /// </summary>
    public class AssociatedSlotDevice
    {
        /// <summary>
        /// Gets or sets the parent drive object ID.
        /// </summary>
        /// <value>
        /// The parent drive object ID.
        /// </value>
        public Guid ParentDriveObjectId { get; set; }

        /// <summary>
        /// Gets or sets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        public int SlotNumber { get; set; }

        /// <summary>
        ///   Initializes a new instance of the <see cref="AssociatedSlotDevice" /> class.
        /// </summary>
        /// <param name="parentDriveObjectId">The parent drive object identifier.</param>
        /// <param name="slotNumber">The slot number.</param>
        public AssociatedSlotDevice(Guid parentDriveObjectId, int slotNumber)
        {
            // No checks are made here, so an empty GUID or a zero or negative slot number is
            // stored exactly as given.
            ParentDriveObjectId = parentDriveObjectId;
            SlotNumber = slotNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociatedSlotDevice" /> class.
        /// </summary>
        public AssociatedSlotDevice() { }
    }
}
