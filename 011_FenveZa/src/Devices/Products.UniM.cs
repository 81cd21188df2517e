namespace FenveZa.Devices
{
	public static partial class Products
	{
		// The UniM PC tool drives whose mode the UniM mode-change dialog (120) changes; their ids are given nowhere
		// in the tree, so, as with Unidrive_SP, no classifier matches them (chosen).
		public const int UniMDrivePc = -1;
		public const int UniMDrivePcMax = -1;
		public const int UniMDrivePcLite = -1;
		public const int UniMDrivePcLiteMax = -1;

		// The LANTERIX power stages the UniM restore-defaults dialog (120) names besides the ids 57-68
		// (Lanterix8-Lanterix19): the other members of LanterixDrives, in that list's order (chosen).
		public const int UniMDriveEsV4AccPlus = Lanterix100;
		public const int UniMDriveEsV4AccPro = Lanterix1;
		public const int UniMDriveEsV4EnhancedCT = Lanterix2;
		public const int UniMDriveEsV4EnhancedElevator = Lanterix3;
		public const int UniMDriveEsV4EnhancedPos400 = Lanterix4;
		public const int UniMDriveEsV4EnhancedPos480 = Lanterix5;
		public const int UniMDriveEsV4EnhancedPosn = Lanterix6;
		public const int UniMDriveEsV4EnhancedCtStack = Lanterix7;
	}
}
