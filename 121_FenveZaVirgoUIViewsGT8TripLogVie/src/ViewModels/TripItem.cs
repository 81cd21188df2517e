using System.Diagnostics.CodeAnalysis;

using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters;

using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels
{
	/// <summary>
	/// Wrapper for a trip log
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class TripItem : ViewModelBase
	{
		/// <summary>
		/// The log
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The number associated with this item
		/// </summary>
		private readonly int _number;
	}
}
