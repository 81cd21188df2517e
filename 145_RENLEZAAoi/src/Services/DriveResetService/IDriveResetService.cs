/*
 * Declares three variants of drive reset and a change-notifying flag that reports whether a reset
 * is in progress.
 */
namespace RENLEZA.Aoi.Services.DriveResetService
{
	using System.ComponentModel;

	public interface IDriveResetService : INotifyPropertyChanged
	{
		void ResetDrive();

		void ResetDriveRemainOnline();

		void SaveAndResetDriveAndOptionModules();

		bool DriveResetInProgress { get; }
	}
}
