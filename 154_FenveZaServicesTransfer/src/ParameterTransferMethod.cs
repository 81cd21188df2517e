/*
 * Lists ways to transfer parameters. Default is zero and is what ParameterTransferOptions starts
 * with.
 */
namespace FenveZa.Services.Transfer
{
    public enum ParameterTransferMethod
    {
        Default = 0,
        Optimised = 1,
        ParameterBlocks = 2,
        SingleParameters = 3
    }
}
