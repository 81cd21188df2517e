/*
 * Lists parameter file kinds. AutoDetect is zero and is the default in ParameterTransferOptions.
 */
namespace FenveZa.Services.Transfer
{
    public enum ParameterFileType
    {
        AutoDetect = 0,
        Full = 1,
        Macro = 2,
        DifferenceFromDefault = 3
    }
}
