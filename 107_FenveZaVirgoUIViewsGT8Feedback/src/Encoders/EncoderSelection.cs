using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders
{
	/// <summary>
	/// A class that is used to select a feedback encoder type.  This may be a fixed selection i.e. the drive only
	/// supports 1 encoder or a variable selection i.e. the encoder type is controlled by a parameter.
	/// </summary>
	public abstract class EncoderSelection
	{
		/// <summary>
		/// Gets which <see cref="EncoderType"/> is selected.
		/// </summary>
		public abstract EncoderType SelectedEncoder { get; }

		/// <summary>
		/// Gets whether an encoder has been selected.
		/// </summary>
		public bool HasSelectedEncoder
		{
			// EncoderType.None doubles as "nothing selected", so any path that yields None, such
			// as an unmapped value on position interface 2, reports no selection here.
			get { return SelectedEncoder != EncoderType.None; }
		}

		/// <summary>
		/// Gets whether the encoder type can be changed.  Generally this will be <see langword="false"/> when
		/// the encoder is fixed for the device.
		/// </summary>
		public abstract bool CanChangeEncoder { get; }

		/// <summary>
		/// Gets the name of the selected encoder.
		/// </summary>
		internal abstract string EncoderName { get; }
	}
}
