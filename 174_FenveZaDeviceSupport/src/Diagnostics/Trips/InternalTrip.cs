/*
 * Trip record adding a string Id, initialised empty and shown with Caption in the debugger.
 */
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
	[DebuggerDisplay("{" + nameof(Id) + "}: {" + nameof(Caption) + "}")]
	internal class InternalTrip : TripBase
	{
		public InternalTrip()
		{
			Id = string.Empty;
		}

		public string Id { get; set; }
	}
}
