using FenveZa.Connect.Views.ProjectOverview.Strings;

namespace FenveZa.Connect.Views.ProjectOverview.Popups
{
	/// <summary>
	/// Container class for the offline mismatch popup
	/// </summary>
	public class Mismatch
	{
		/// <summary>
		/// One popup row: a property's value in the offline file and on the connected drive.
		/// </summary>
		public string PropertyName { get; set; }
		public string OfflineValue { get; set; }
		public string ConnectedValue { get; set; }

		//Used to sort the mismatches to the required order
		internal int MismatchOrder { get; set; }
	}
}
