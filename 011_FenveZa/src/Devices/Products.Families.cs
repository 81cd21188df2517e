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
		// The Mentor MP the GT8 elevator tuning view (122) names.
		public const int Mentor_MP = -1;
		public const int Commander = -1;
		public const int UnidriveEco = -1;
		public const int DTxxx = -1;
		public const int uni40 = -1;
		public const int Commander40 = -1;

		// The GT8 motorised pot view (131) serves Virgo (the GT8 drives) and Vi drives and not Q100/Q200;
		// only the GT8 family is known here.
		public const int Virgo = GT8;
		public const int Vi = -1;
		public const int Q100 = -1;
		public const int Q200 = -1;

		// Older Unidrive models the GT8 threshold detector view (110) names; their ids are not known here.
		public const int UD70 = -1;
		public const int UDDual = -1;
		public const int UD770 = -1;
		public const int UD750 = -1;
		public const int UD751 = -1;
		public const int UD753 = -1;
		public const int UD767 = -1;
		public const int UD752 = -1;
		public const int UD763 = -1;
		public const int UD764 = -1;
		public const int UD765 = -1;
	}
}
