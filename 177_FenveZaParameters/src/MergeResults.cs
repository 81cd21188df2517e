namespace FenveZa.Parameters
{
	/// <summary>
	/// The overall status of a merge.
	/// </summary>
	public enum MergeResults
	{
        // The merge was succesful and completed without error
        Ok,

        // The efective device types don't match.
        DeviceMismatch,

		// Slots mismatch
		SlotMismatch,

        // Plugin was unable to perform a comparison
        Failed,
        // The name the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Success = Ok,
        // The media card manager's name (FenveZa.Connect.Views.MediaCard).
        IncompatibleParameterFile = DeviceMismatch
    }
}
