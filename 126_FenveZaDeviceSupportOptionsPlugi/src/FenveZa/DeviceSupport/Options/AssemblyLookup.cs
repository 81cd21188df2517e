namespace FenveZa.DeviceSupport.Options
{
    /// <summary>
    /// File added to give a clear <see cref="System.Reflection.Assembly" /> to look up to,
    /// in way that will not break in a future REFACTOR.
    /// </summary>
    public static class AssemblyLookup
    {
        /// <summary>
        /// Gets the defining <see cref="System.Reflection.Assembly" />
        /// </summary>
        public static System.Reflection.Assembly Assembly => typeof(AssemblyLookup).Assembly;
    }
}
