/*
 * True when a struct equals default(T), such as 0 for int.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    public static class StructExtensions
    {
        public static bool IsDefault<T>(this T value) where T : struct 
            => value.Equals(default(T));
    }
}
