using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders
{
	/// <summary>
	/// A class that is used to select a feedback encoder type that is fixed.
	/// </summary>
	public class FixedEncoderSelection : EncoderSelection
	{
		/// <summary>
		/// Initializes a new instance of <see cref="FixedEncoderSelection"/>.
		/// </summary>
		internal FixedEncoderSelection()
		{
		}

		/// <summary>
		/// Gets which <see cref="EncoderType"/> is selected.
		/// </summary>
		public override EncoderType SelectedEncoder
		{
			// Always Ab regardless of device; a drive with a different fixed encoder needs its own
			// subclass rather than a change here.
			get { return EncoderType.Ab; }
		}

		/// <summary>
		/// Gets whether the encoder type can be changed.  Generally this will be <see langword="false"/> when
		/// the encoder is fixed for the device.
		/// </summary>
		public override bool CanChangeEncoder
		{
			// Fixed selections never raise a change notification, so callers can read the encoder
			// once.
			get { return false; }
		}

		/// <summary>
		/// Gets the name of the selected encoder.
		/// </summary>
		internal override string EncoderName
		{
			// Name comes from the string resources, not from a drive parameter, matching the
			// constant Ab above.
			get { return SR.ABEncoderName; }
		}
	}
}
