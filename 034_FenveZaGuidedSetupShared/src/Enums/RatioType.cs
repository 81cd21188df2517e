/*
 * Ratio kinds Speed, Revolution and Tooth, valued 0 to 2 in that order.
 */
namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum RatioType
    {
        Speed,

        Revolution,

        Tooth
    }
}
