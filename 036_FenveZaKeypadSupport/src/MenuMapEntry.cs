/*
 * Plain data holder tying a Menu to its MenuType and SubArrayType, with no logic.
 */
namespace FenveZa.KeypadSupport
{
    internal class MenuMapEntry
    {
        public SubArrayType SubArrayType { get; set; }
        public MenuType Type { get; set; }
        public Menu Menu { get; set; }
    }
}
