namespace FenveZa.Parameters
{
    /// <summary>
    /// The relationship of a referenced menu/slot to this menu/slot
    /// </summary>
    public enum RelationshipType
    {
        /// <summary>
        /// Zero means no relationship, which is also the default value of an unset field.
        /// </summary>
        None = 0,
        Child = 1,
        Sibling = 2,
        Parent = 3,
        // A reference straight to the parameter (device support, FenveZa.DeviceSupport).
        DIRECT = 4,
    }
}
