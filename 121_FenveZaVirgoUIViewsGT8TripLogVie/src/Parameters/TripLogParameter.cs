using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters
{
	/// <summary>
	/// A live parameter used by the trip log.
	/// </summary>
	public sealed class TripLogParameter : LiveToolParameter
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="TripLogParameter"/> class.
		/// </summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="data">The data.</param>
		public TripLogParameter(string parameterName, IParameters data) : base(parameterName, data)
		{
		}
	}
}
