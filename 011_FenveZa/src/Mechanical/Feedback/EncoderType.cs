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
		Sankyo = 23,
		// Encoder device types of the drives' universal encoder interfaces (device support,
		// FenveZa.DeviceSupport); stored in the database files by name.
		[Description("Default")]
		Default = 24,
		[Description("FirstUniversal")]
		FirstUniversal = 25,
		[Description("SinCosAM287")]
		SinCosAM287 = 26,
		[Description("SinCosAM288")]
		SinCosAM288 = 27,
		[Description("SinCosAM256")]
		SinCosAM256 = 28,
		[Description("EnDAT3A")]
		EnDAT3A = 29,
		[Description("SC485")]
		SC485 = 30,
		[Description("EnDAT3Z")]
		EnDAT3Z = 31,
		[Description("SSI_1_1")]
		SSI_1_1 = 32,
		[Description("SSI_F1_1")]
		SSI_F1_1 = 33,
		[Description("SC485_1")]
		SC485_1 = 34,
		[Description("EQDT")]
		EQDT = 35,
		[Description("EnDAT3Z_1")]
		EnDAT3Z_1 = 36,
		[Description("SSI_F5_3")]
		SSI_F5_3 = 37,
		[Description("SSI_1_2")]
		SSI_1_2 = 38,
		[Description("SC485H")]
		SC485H = 39,
		[Description("SSI_2_26")]
		SSI_2_26 = 40,
		[Description("SinCos_1")]
		SinCos_1 = 41,
		[Description("P_Q33AM286")]
		P_Q33AM286 = 42,
		[Description("SSI_F1_2")]
		SSI_F1_2 = 43,
		[Description("SSI_F22_1")]
		SSI_F22_1 = 44,
		[Description("Heidenhain_ROD226x")]
		Heidenhain_ROD226x = 45,
		[Description("Heidenhain_ROD426x")]
		Heidenhain_ROD426x = 46,
		// Encoder types of the motor and feedback setup (064, 070) that no type above stands for; numbers chosen.
		// The drive's encoder lists are matched by name or description, so each description is its name.
		[Description("EnDat21")]
		EnDat21 = 47,
		[Description("EnDat22")]
		EnDat22 = 48,
		[Description("SquarewaveOneLsDirection")]
		SquarewaveOneLsDirection = 49,
		[Description("Sincos1Vpk")]
		Sincos1Vpk = 50,
		[Description("SsiGrayAbsolute")]
		SsiGrayAbsolute = 51,
		[Description("Sincos1VpkPps")]
		Sincos1VpkPps = 52,
		[Description("BISS_C_ELEC")]
		BISS_C_ELEC = 53,
		[Description("SsiGrayIncremental")]
		SsiGrayIncremental = 54,
		[Description("ResolverSW")]
		ResolverSW = 55,
		[Description("MelrerelFastStreamBiSS")]
		MelrerelFastStreamBiSS = 56,
		[Description("SquarewaveOne")]
		SquarewaveOne = 57,
		[Description("Single_Turn")]
		Single_Turn = 58,
		[Description("CdHiperface")]
		CdHiperface = 59,
		[Description("Squarewave1MHz")]
		Squarewave1MHz = 60,
		[Description("Squarewave1MHzIElec")]
		Squarewave1MHzIElec = 61,
		[Description("SquarewaveZero")]
		SquarewaveZero = 62,
		[Description("SsiExtended")]
		SsiExtended = 63,
		[Description("Unsupported")]
		Unsupported = 64,
		[Description("SquareWaveType")]
		SquareWaveType = 65,
		[Description("SinCosType")]
		SinCosType = 66,
		[Description("SimplifiedEndatType")]
		SimplifiedEndatType = 67,
		[Description("AquadrabAutoType")]
		AquadrabAutoType = 68,
		[Description("Aquadrab5vType")]
		Aquadrab5vType = 69,
		[Description("Aquadrab24vType")]
		Aquadrab24vType = 70,
		[Description("Gemini_SSI_RT59")]
		Gemini_SSI_RT59 = 71,
		[Description("Gemini_SSI_RT59_AP")]
		Gemini_SSI_RT59_AP = 72,
		[Description("Stegmann_AV58_SSI_RT59")]
		Stegmann_AV58_SSI_RT59 = 73,
		[Description("DIN_44_SinCos_16_384_inc_Rev")]
		DIN_44_SinCos_16_384_inc_Rev = 74,
		[Description("SST_Resolver1Pole")]
		SST_Resolver1Pole = 75
	}
}
