/*
 * Reports the outcome of a drive mode change together with the mode concerned.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
	using System;
	using FenveZa.GuidedSetup.Shared.Services.SleepService;
	using FenveZa.Common.Devices;

    public sealed class DriveModeChangeCompletedEventArgs : EventArgs
	{
	    /// <summary>
	    /// The constructor is private, so instances come only from Success or Failure, which set
	    /// Succeeded to true or false respectively.
	    /// </summary>
	    private DriveModeChangeCompletedEventArgs(bool succeeded, DriveModes driveMode)
	    {
		    Succeeded = succeeded;
		    DriveMode = driveMode;
		}

	    public static DriveModeChangeCompletedEventArgs Success(DriveModes driveMode)
	    {
		    return new DriveModeChangeCompletedEventArgs(true, driveMode);
	    }
	    public static DriveModeChangeCompletedEventArgs Failure(DriveModes driveMode)
	    {
		    return new DriveModeChangeCompletedEventArgs(false, driveMode);
	    }

	    public bool Succeeded { get; }

	    public DriveModes DriveMode { get; }
	}
}
