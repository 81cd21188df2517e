using System.ComponentModel;

namespace FenveZa.Mechanical.Feedback
{
	/// <summary>
	/// Enumerates encoder types. Note the abbreviated names of the DD enum are
	/// ncessary as the first 31 bytes of the feedback button name needs to
	/// describe the feedback type.
	/// </summary>
	/// <remarks>This must match drive descriptors</remarks>
	public enum EncoderType
	{
		/// <summary>
		/// None is -1 so that zero stays the first real type, AB. The numbers must keep matching
		/// the drive descriptors, so reordering or renumbering breaks that mapping.
		/// </summary>
		[Description("None")]
		None = -1,
		[Description("AB")]
		Ab = 0,
		[Description("FD")]
		Fd = 1,
		[Description("FR")]
		Fr = 2,
		[Description("AB Servo")]
		AbServo = 3,
		[Description("FD Servo")]
		FdServo = 4,
		[Description("FR Servo")]
		FrServo = 5,
		[Description("SC")]
		SinCos = 6,
		/// <summary>
		/// Description text is kept short because the feedback button name relies on its first 31
		/// bytes to identify the type.
		/// </summary>
		[Description("SC Hiperface")]
		ScHiper = 7,
		[Description("EnDat")]
		EnDat = 8,
		[Description("SC EnDat")]
		ScEnDat = 9,
		[Description("SSI")]
		Ssi = 10,
		[Description("SC SSI")]
		Scssi = 11,
		[Description("SC Servo")]
		ScServo = 12,
		[Description("BiSS")]
		BiSs = 13,
		[Description("Resolver")]
		Resolver = 14,
		[Description("SC SC")]
		Scsc = 15,
		[Description("Commutation Only")]
		CommOnly = 16,
		[Description("SC BiSS")]
		ScBiSs = 17,
		[Description("EnDat Alt")]
		EnDatAlt = 18,
		[Description("SSI Alt")]
		SsiAlt = 19,
		[Description("BiSS Alt")]
		BiSsAlt = 20,
		[Description("EnDat 3")]
		EnDat3 = 21,
		[Description("SMART-ABS")]
		SmartAbs = 22,
		[Description("Sankyo")]
		Sankyo = 23
	}
}
