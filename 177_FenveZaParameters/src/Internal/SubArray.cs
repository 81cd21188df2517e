/*
 * Twelve implicit members valued 0 to 11 by declaration order, so inserting one renumbers every
 * later member.
 */
namespace FenveZa.Parameters.Internal
{
    internal enum SubArray
    {
        CoreMenus,
        ApplicationMenus,
        DerivativeCustomisation,
        UserProgramCustomisation,
        Option1Setup,
        Option1Application,
        Option2Setup,
        Option2Application,
        Option3Setup,
        Option3Application,
        Option4Setup,
        Option4Application,
    }
}
