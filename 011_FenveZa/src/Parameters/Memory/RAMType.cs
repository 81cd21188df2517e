namespace FenveZa.Parameters.Memory
{
    /// <summary>
    /// The types of memory in which parameters could be stored.
    /// </summary>
    public enum RAMType
    {
        // Volatile RAM
        Volatile,
        // User save RAM
        UserSave,
        // Power-down save RAM
        PowerDownSave
    }
}
