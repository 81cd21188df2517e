/*
 * Lists parameter file versions 3 to 6, each value equal to its number.
 */
namespace FenveZa.Parameters
{
    public enum ParameterFileVersion
    {
        V3 = 3,
        V4 = 4,
        V5 = 5,
        V6 = 6
    }
}
