/*
 * Two product types numbered 0 and 1, with NoSelection as -1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum ProductType
    {
        NoSelection = -1,
        GT8 = 0,
        Olympian = 1
    }
}
