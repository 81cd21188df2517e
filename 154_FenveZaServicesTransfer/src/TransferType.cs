/*
 * Kinds of transfer, used as each ITransferJob's Type and as the selector for the file open and
 * save helpers.
 */
namespace FenveZa.Services.Transfer
{
    public enum TransferType
    {
        ParameterTransfer = 0,
        ProgramTransfer = 1,
        FileTransfer = 2,
        FirmwareTransfer = 3,
        WebpagesDeployment = 4,
        UserBootApplication = 5,
        Finalisation = 6
    }
}
