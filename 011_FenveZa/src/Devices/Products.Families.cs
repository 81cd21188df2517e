namespace FenveZa.Devices
{
	/// <summary>
	/// Whole-family names the autotune and the drive views check classifiers against.
	/// </summary>
	public static partial class Products
	{
		/// <summary>
		/// The Unidrive drives (UnidriveM700 and the rest) are the GT8 family, so this matches every
		/// GT8 drive.
		/// </summary>
		public const int Unidrive = GT8;

		// Product lines that are not of this suite; their ids are not known here, so, as with
		// Unidrive_SP, no classifier matches them.
		public const int Mentor = -1;
		public const int Commander = -1;
		public const int UnidriveEco = -1;
		public const int DTxxx = -1;
		public const int uni40 = -1;
		public const int Commander40 = -1;
	}
}
