using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels
{
	/// <summary>
	/// Wrapper for a trip log
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class TripItem
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="TripItem"/> class.
		/// </summary>
		/// <param name="number">The trip item number.</param>
		internal TripItem(int number)
		{
			_number = number;
		}

		/// <summary>
		/// Gets the number associated with this item
		/// </summary>
		public int Number
		{
			get
			{
				return _number;
			}
		}

		/// <summary>
		/// Gets the parameter giving the trip status.
		/// </summary>
		public IToolParameter TripParameter
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the parameter giving the sub trip status.
		/// </summary>
		public IToolParameter SubTripParameter
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the parameter giving the date of the trip.
		/// </summary>
		public IToolParameter DateParameter
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the parameter giving the time of the trip.
		/// </summary>
		public IToolParameter TimeParameter
		{
			get;
			protected set;
		}

		/// <summary>
		/// Initialise this instance
		/// </summary>
		/// <param name="parameterFactory">The parameter factory.</param>
		internal virtual void Initialise(ParameterFactory parameterFactory)
		{
			// Trips are numbered from 1 for display, but the parameter names are zero-based, so
			// trip 1 reads Trip0, Trip0SubTrip, Trip0Date and Trip0Time.
			int number = Number - 1;
			Logger.Debug("Initialising trip {0}", Number);
			// All four parameters come from the same factory, so they share the view model's data
			// source.
			TripParameter = parameterFactory.CreateParameter(string.Format("Trip{0}", number));
			SubTripParameter = parameterFactory.CreateParameter(string.Format("Trip{0}SubTrip", number));
			DateParameter = parameterFactory.CreateParameter(string.Format("Trip{0}Date", number));
			TimeParameter = parameterFactory.CreateParameter(string.Format("Trip{0}Time", number));		
		}
	}
}
