using FenveZa.Common;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters
{
	/// <summary>
	/// Override to just return the value object so that we don't try to cast to double
	/// </summary>
	public class ProfileParameter : CachedToolParameter, IMovementParameter
	{
		public ProfileParameter(string parameterName, IParameters data) : base (parameterName, data)
		{

		}

		/// <summary>
		/// Using SetValue will be treating these values like doubles and this is a Int and an Enum!
		/// </summary>
		public new int ValueAsInt
		{
			// Declared with new, so this hides the base member: callers holding a
			// CachedToolParameter reference still get the base ValueAsInt, not this one.
			get { return Value.AsInt; }
		}
	}
}
