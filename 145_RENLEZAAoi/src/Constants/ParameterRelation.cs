namespace RENLEZA.Aoi.Constants {
    /// <summary>
    /// An enumeration to describe the relationship to tag.
    /// </summary>
    public enum ParameterRelation {
        /// <summary>
        /// The Source is a static value.
        /// </summary>
        StaticValue = 0,
        /// <summary>
        /// The Source is a pointer to a named tag.
        /// </summary>
        Pointer,
        /// <summary>
        /// The source is a clone of the value of a named tag. Not a pointer.
        /// </summary>
        CloneValue
    }
}
