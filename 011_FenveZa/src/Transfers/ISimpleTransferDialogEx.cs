using FenveZa.Transfers;

namespace FenveZa.Services.TransfersEx
{
    /// <summary>
    /// A transfer dialog that can also let the user start a download himself, with its save and reset options shown.
    /// </summary>
    public interface ISimpleTransferDialogEx : ISimpleTransferDialog
    {
        /// <summary>
        /// Turns off the automatic start; must be called before a transfer method.
        /// </summary>
        ISimpleTransferDialog ForInteractiveDownload();
    }
}
