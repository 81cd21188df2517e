namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options
{
	/// <summary>
	/// The state of enable run is important for the state machine of the Autotune
	/// tool. Including the time when the Autotune tool needs to write value to the
	/// drive for when run mode is needed (such as for setting speed, direction ect...).
	/// Where in the code the enable signal is considered to be enable, disable or inbetween.
	/// </summary>
	public enum EnableRunState
	{
		/// <summary>
		/// The None state marks when there is no attempt to set the run mode. It
		/// should be the initial state for the run mode. Also may suggest either an
		/// error occurred in communications.
		/// </summary>
		None = 0,

		/// <summary>
		/// The DisablePriorToStart state marks when the drive needs to be disabled so
		/// that the Autotune to become the active run source to the drive. When the
		/// drive is enabled the Autotune will be disabled. If the drive is not in
		/// disabled state the attempt to change the run source will fail.
		/// </summary>
		DisablePriorToStart = 1,

		/// <summary>
		/// The EnableToStart state marks when the drive is in the enabling state to allow
		/// the drive drive run the motor. In this case the drives callback is for when
		/// the drive in the enabled state not at the point when it is requested to
		/// be enabled.
		/// </summary>
		EnableToStart = 2,

		/// <summary>
		/// The Enabled state marks when the drive is in the enabled state that the drive
		/// can be set to run the motor. Unless it has been stopped after a command
		/// to disable the controller has been set.
		/// </summary>
		Enabled = 3,

		/// <summary>
		/// The DisableToFinish is when the drive is disabling but not yet fully disabled.
		/// Some operations such as the rotating step may be in this state where the
		/// movement is left to dissipate the injected torque allowing the drive
		/// to rotate to its rest position.
		/// </summary>
		DisableToFinish = 4,

		/// <summary>
		/// The Disabled state marks when the final state after the drive has sucessfully
		/// been disabled.
		/// </summary>
		Disabled = 5
	}
}
