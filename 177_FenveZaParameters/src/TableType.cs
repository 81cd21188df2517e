namespace FenveZa.Parameters
{
    public enum TableType
    {
        /// <summary>
        /// <para>BasicDatabase has been assigned a value of 0 to improve backward compatibility.</para>
        /// <para>
        /// Because this table is seen as the "Default" table, it would previously have been mapped
        /// from a process where any values of 0, or "incorrectly set" could have also been
        /// mapped to this table.
        /// </para>
        /// </summary>
        BasicDatabase = 0,
        /// <summary>
        /// Custom menu table.
        /// </summary>
        CustomMenuTable = 1,
        /// <summary>
        /// Core menu customisation table.
        /// </summary>
        CoreMenuCustomisationTable = 2
    }
}
