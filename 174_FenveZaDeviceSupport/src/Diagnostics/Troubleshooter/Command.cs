namespace FenveZa.DeviceSupport.Diagnostics.Troubleshooter
{
	/// <summary>
	/// Any action providing immediate resolution of rule summary, 
	/// e.g. zero speed feedback, app menu 25 (Inertia) set to Auto
	/// </summary>
	public class Command
	{
		/// <summary>
		/// Describe action
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// Action can be PX.Y:V, MX.Y:V or M:Priority.DeviceAction
		/// </summary>
		public string Action { get; set; }
	}
}
