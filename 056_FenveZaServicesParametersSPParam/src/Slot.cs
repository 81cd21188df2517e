namespace FenveZa.Services.Parameters.SPParameterFileConverter
{
    /// <summary>
    /// Option slot numbers of a drive (slot 1 is the first option slot).
    /// </summary>
    internal static class Slot
    {
        public const int Third = 3;
    }
}
