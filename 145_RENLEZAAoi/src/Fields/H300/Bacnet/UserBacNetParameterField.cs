/*
 * Names ten user parameters, UserParameter1 to UserParameter10, which take the default values 0 to
 * 9.
 */
namespace RENLEZA.Aoi.Fields.H300.Bacnet
{
    public enum UserBacNetParameterField
    {

        UserParameter1,
        UserParameter2,
        UserParameter3,
        UserParameter4,
        UserParameter5,
        UserParameter6,
        UserParameter7,
        UserParameter8,
        UserParameter9,
        UserParameter10,
    }
}
