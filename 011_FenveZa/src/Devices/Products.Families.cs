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

		// The GT8 simulated encoder output view (140) serves the axis-1 drives, the GT8 family, and
		// not these product lines, whose ids are not known here.
		public const int IdvdAxis1 = GT8;
		public const int Hdus = -1;
		public const int IMPulse = -1;
		public const int IMPulseViPC = -1;
		public const int IMPulseAderis = -1;
		public const int IMotionDocumentStart = -1;
		public const int IMPulseEtherCAT = -1;

		// The GT8 motor setup view (166) serves the Unidrive G (GT8) drives and not these models or
		// product lines, whose ids are not known here; nor does the GT8 feedback view (107) serve
		// the Commander SK/SE.
		public const int Unidrive_G = GT8;
		public const int Unidrive_Mx250 = -1;
		public const int Unidrive_Mx400 = -1;
		public const int GTMinilinear = -1;
		public const int GTMinilinearQuorumRail = -1;
		public const int MDrive = -1;
		public const int CommanderSK = -1;
		public const int CommanderSE = -1;

		// The Unidrive drives before product variants that the project overview's reset (019) writes a
		// different parameter for; their ids are not known here.
		public const int UnidrivePrevariants = -1;

		// The GT8 drive the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer) tells control
		// boards apart on; its id is not known here.
		public const int GT8B = -1;

		// The AF drives, which the standalone EtherCAT setup tool (FenveZa.Setup.Workspaces.DriveSetup) is offered
		// for beside the Digitax HD drives; their ids are given nowhere in the tree, so no drive is taken for one.
		public static readonly int[] AFDrives = new int[0];
	}
}
