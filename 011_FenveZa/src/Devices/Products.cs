using System;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Product ID layout. The bits from 16 up give the device type: 0 for a drive, 1 for an option.
	/// For a drive, bits 8-15 hold the family and the low byte holds the product. For an option,
	/// the low 16 bits hold the family, a multiple of 100, plus the product number.
	/// </summary>
	public static partial class Products
	{
		// Masks the derivative part out.
		public const int DerivativeMask = 255;

		// Masks a product ID out from the option code
		public const int OptionIdMask = 65535;

		// Drive Device Families: Byte 2
		public const int GT8Family = 0X0;       // Byte 2 - (Byte-3 = 0)
		/// <summary>
		/// Drive family numbers must stay below 256 so that they fit the family byte.
		/// </summary>
		public const int OlympianFamily = 0x1;  // Byte 2 - (Byte-3 = 0)
		public const int HeliumFamily = 0x2;    // Byte 2 - (Byte-3 = 0)
		public const int OlympianRefreshFamily = 0x3;    // Byte 2 - (Byte-3 = 0)
		public const int LithiumFamily = 0x04;  // Byte 2 - (Byte-3 = 0)

		// Option Device Families
		public const int PositionFeedbackFamily = 100;   // (Byte-3 = 1)
		/// <summary>
		/// Option families step by 100, so an option product number must stay below 100 or it will
		/// read as the next family. For example, 431 / 100 * 100 gives 400.
		/// </summary>
		public const int IOExpansionFamily = 200;        // (Byte-3 = 1)
		public const int ApplicationFamily = 300;        // (Byte-3 = 1)
		public const int FieldBusFamily = 400;           // (Byte-3 = 1)
		public const int SafetyFamily = 500;             // (Byte-3 = 1)

		/* ----------------- DRIVE DEVICES  ---------------
		 * Drives have byte 3 = 0.
		 * Byte 2 is the Family byte.
		 */

		/// <summary>
		/// All GT8 drives.  0x0000
		/// </summary>
		public const int GT8 = 0x0100 * GT8Family;
		/// <summary>
		/// All Olympian drives.  0x0100
		/// </summary>
		public const int Olympian = 0x0100 * OlympianFamily;
		/// <summary>
		/// All Helium drives.  0x0200
		/// </summary>
		public const int Helium = 0x0100 * HeliumFamily;
		/// <summary>
		/// All OlympianRefresh drives.  0x0300
		/// </summary>
		public const int OlympianRefresh = 0x0100 * OlympianRefreshFamily;

		/// <summary>
		/// Lithium is 0x0400, a whole-family ID with a product byte of 0, which IsOneOf matches
		/// against every Lithium drive.
		/// </summary>
		public const int Lithium = 0x0100 * LithiumFamily;

		// _______________ Products _____________		

		// Commander Position Feedback
		public const int PositionFeedback = 0X10000 + PositionFeedbackFamily;

		// Commander IO Expansion
		public const int IOExpansion = 0X10000 + IOExpansionFamily;

		// Commander Application
		public const int Application = 0X10000 + ApplicationFamily;

		// Commander FieldBus
		public const int FieldBus = 0X10000 + FieldBusFamily;

		// Commander Safety
		public const int Safety = 0X10000 + SafetyFamily;

		/// <summary>
		/// These IDs have a family byte of 0, which is GT8Family, and the number as the product
		/// byte. Values must stay below 256 or they spill into the family byte.
		/// </summary>
		public const int UnidriveM700 = 1;
		public const int UnidriveM701 = 2;
		public const int UnidriveM702 = 3;
		public const int UnidriveM800 = 4;
		public const int UnidriveM600 = 5;
		public const int UnidriveM810 = 6;
		// The older Unidrive SP that device support (FenveZa.DeviceSupport) tells apart; it is not one
		// of this suite's products and its id is not known here, so no classifier matches it.
		public const int Unidrive_SP = -1;
		public const int Lanterix100 = 7;
		public const int ElevatorE200 = 8;
		public const int ElevatorE300 = 9;
		public const int AirH300 = 10;
		public const int FlowF300 = 11;
		/// <summary>
		/// The obsolete name keeps the same value, so both names match the same devices.
		/// </summary>
		[Obsolete("Use UnidriveHs70")]
		public const int Hs70 = 12;
		public const int UnidriveHs70 = 12;
		[Obsolete("Use UnidriveHs71")]
		public const int Hs71 = 13;
		public const int UnidriveHs71 = 13;
		[Obsolete("Use UnidriveHs72")]
		public const int Hs72 = 14;
		public const int UnidriveHs72 = 14;
		[Obsolete("Use DigitaxM753")]
		public const int UnidriveM753 = 15;
		public const int DigitaxM753 = 15;
		[Obsolete("Use DigitaxM751")]
		public const int UnidriveM751 = 16;
		public const int DigitaxM751 = 16;
		[Obsolete("Use DigitaxM750")]
		public const int UnidriveM750 = 17;
		public const int DigitaxM750 = 17;
		[Obsolete("Use DigitaxM754")]
		public const int UnidriveM754 = 18;
		public const int DigitaxM754 = 18;
		public const int DigitaxM750S = 19;
		public const int DigitaxM751S = 20;
		public const int DigitaxM753S = 21;
		public const int DigitaxM754S = 22;
		public const int PumpDriveF600 = 23;
		public const int UnidriveM880 = 24;
		public const int UnidriveM881 = 25;
		public const int UnidriveM882 = 26;
		public const int UnidriveM888 = 27;
		public const int UnidriveM889 = 28;
		public const int UnidriveM608 = 29;
		public const int UnidriveM708 = 31;
		public const int UnidriveM709 = 32;
		public const int ElevatorE810 = 33;
		// Specialized Servo Drives

		public const int Lanterix1 = 50;
		public const int Lanterix2 = 51;
		public const int Lanterix3 = 52;
		public const int Lanterix4 = 53;
		public const int Lanterix5 = 54;
		public const int Lanterix6 = 55;
		public const int Lanterix7 = 56;
		public const int Lanterix8 = 57;
		public const int Lanterix9 = 58;
		public const int Lanterix10 = 59;
		public const int Lanterix11 = 60;
		public const int Lanterix12 = 61;
		public const int Lanterix13 = 62;
		public const int Lanterix14 = 63;
		public const int Lanterix15 = 64;
		public const int Lanterix16 = 65;
		public const int Lanterix17 = 66;
		public const int Lanterix18 = 67;
		public const int Lanterix19 = 68;

		/// <summary>
		/// Referring to constants declared further down is valid, since const values are fixed at
		/// compile time.
		/// </summary>
		public static readonly int[] ElevatorDrives = {
			ElevatorE200,
			ElevatorE300,
			ElevatorE810,
			FusionG5,
			ElevatorE301,
			ElevatorE302
		};

		public static readonly int[] DigitaxHDDrives = {
			DigitaxM750,
			DigitaxM750S,
			DigitaxM751,
			DigitaxM751S,
			DigitaxM753,
			DigitaxM753S,
			DigitaxM754,
			DigitaxM754S
			};
		public static readonly int[] LanterixDrives = {
			Lanterix100,
			Lanterix1,
			Lanterix2,
			Lanterix3,
			Lanterix4,
			Lanterix5,
			Lanterix6,
			Lanterix7,
			Lanterix8,
			Lanterix9,
			Lanterix10,
			Lanterix11,
			Lanterix12,
			Lanterix13,
			Lanterix14,
			Lanterix15,
			Lanterix16,
			Lanterix17,
			Lanterix18,
			Lanterix19,
		};
		/// <summary>
		/// Still family 0 with a product byte below 256.
		/// </summary>
		public const int FusionG5 = 70;
		public const int ElevatorE301 = 71;
		public const int ElevatorE302 = 72;

		/// <summary>
		/// 0x0100 * 1 + 1 = 257 (0x0101): family 1, product 1.
		/// </summary>
		public const int UnidriveM100 = 0X0100 * OlympianFamily + 1;
		public const int UnidriveM101 = 0x0100 * OlympianFamily + 2;
		public const int UnidriveM200 = 0x0100 * OlympianFamily + 3;
		public const int UnidriveM201 = 0x0100 * OlympianFamily + 4;
		public const int UnidriveM300 = 0x0100 * OlympianFamily + 5;
		public const int UnidriveM400 = 0x0100 * OlympianFamily + 6;
		[Obsolete("Use UnidriveHs30")]
		public const int Hs30 = 0x0100 * OlympianFamily + 7;
		public const int UnidriveHs30 = 0x0100 * OlympianFamily + 7;
		[Obsolete("Use CommanderC200")]
		public const int C200 = 0x0100 * OlympianFamily + 8;
		public const int CommanderC200 = 0x0100 * OlympianFamily + 8;
		[Obsolete("Use CommanderC300")]
		public const int C300 = 0x0100 * OlympianFamily + 9;
		public const int CommanderC300 = 0x0100 * OlympianFamily + 9;
		public const int CommanderID302 = 0x0100 * OlympianFamily + 10;
		public const int CommanderID300 = 0x0100 * OlympianFamily + 11;
		public const int KBG1 = 0x0100 * OlympianFamily + 20;
		public const int KBG2 = 0x0100 * OlympianFamily + 21;
		public const int KBG3 = 0x0100 * OlympianFamily + 22;

		/// <summary>
		/// 0x0201 = 513: Helium family, product 1.
		/// </summary>
		[Obsolete("Use CommanderS100")]
		public const int S100 = 0x0100 * HeliumFamily + 1;
		public const int CommanderS100 = 0x0100 * HeliumFamily + 1;
		public const int CommanderS100Laundry = 0x0100 * HeliumFamily + 2;
		public const int CommanderS100LFsw = 0x0100 * HeliumFamily + 3;

		[Obsolete("Use CommanderC300PM")]
		public const int Orc300 = 0x0100 * OlympianRefreshFamily + 3;
		public const int CommanderC300PM = 0x0100 * OlympianRefreshFamily + 3;
		public const int CommanderHS30PM = 0x0100 * OlympianRefreshFamily + 1;

		/// <summary>
		/// 0x0401 = 1025: Lithium family, product 1.
		/// </summary>
		public const int Lithium01 = 0x0100 * LithiumFamily + 1;
		public const int CommanderS300 = 0x0100 * LithiumFamily + 2;
		public const int CommanderI500Can = 0x0100 * LithiumFamily + 3;
		public const int CommanderI500 = 0x0100 * LithiumFamily + 4;
		public const int CommanderS300Eco = 0x0100 * LithiumFamily + 8;

		/* ----------------- OPTION DEVICES ---------------
		 * Options have byte 3 = 1.
		 * The lower two bytes hold the family, a multiple of 100, plus the option product number.
		 */

		// Position Feedback Option Board

		public const int SiEncoder = 0X10000 + PositionFeedbackFamily + 5;
		/// <summary>
		/// 0x10000 + 100 + 6 = 65642: option type, family 100, product value 106.
		/// </summary>
		public const int SiUniversalEncoder = 0X10000 + PositionFeedbackFamily + 6;

		public const int SiSLM = 0X10000 + PositionFeedbackFamily + 7;

		/* -----------------------------------------------
		 * IO Expansion Option Boards
		 *  -----------------------------------------------
		 * */
		public const int SiIo24Plus = 0X10000 + PositionFeedbackFamily + 8; //24 I/O Expansion Module
		public const int SiIoPlus = 0X10000 + IOExpansionFamily + 9;   //16 I/O expansion module
		public const int SiIoV2 = 0x10000 + IOExpansionFamily + 12;  //Si I/O V2

		/* -----------------------------------------------
		 * Applications Option Boards
		 *  -----------------------------------------------
		 * */

		public const int SiApplicationsPlus = 0x10000 + ApplicationFamily + 4;
		[Obsolete("Use SiDCP")]
		public const int SiApplicationsPlusRA = 0x10000 + ApplicationFamily + 8;
		public const int SiDCP = 0x10000 + ApplicationFamily + 8;
		public const int MCi210 = 0x10000 + ApplicationFamily + 10;
		public const int MCi200 = 0x10000 + ApplicationFamily + 11;
		public const int MCi205 = 0x10000 + ApplicationFamily + 12;
		public const int MCi210V2 = 0x10000 + ApplicationFamily + 13;
		public const int MCi200V2 = 0x10000 + ApplicationFamily + 14;
		public const int MCi205V2 = 0x10000 + ApplicationFamily + 15;
		[Obsolete("Use PTi210")]
		public const int Pti210 = 0x10000 + ApplicationFamily + 20;
		public const int PTi210 = 0x10000 + ApplicationFamily + 20;

		/* -----------------------------------------------
		 * Fieldbus Option Boards
		 *  -----------------------------------------------
		 * */
		public const int SiInterbus = 0X10000 + FieldBusFamily + 4;
		public const int SiInterbus2M = 0X10000 + FieldBusFamily + 14;

		//Commander Communications EY768
		public const int Ethernet = 0X10000 + FieldBusFamily + 30;
		public const int SiEtherCat = 0X10000 + FieldBusFamily + 31;
		public const int SiProfinet = 0X10000 + FieldBusFamily + 32;
		public const int SiEthernet = 0X10000 + FieldBusFamily + 33;
		public const int SiProfinetV2 = 0X10000 + FieldBusFamily + 34;
		public const int EtherCat = 0X10000 + FieldBusFamily + 35;
		public const int SiPowerlink = 0X10000 + FieldBusFamily + 36;
		public const int EthernetRR = 0X10000 + FieldBusFamily + 37;
		public const int SiVaran = 0X10000 + FieldBusFamily + 38;
		public const int SiBACnetIP = 0X10000 + FieldBusFamily + 39;
		public const int SiProfinetSR = 0X10000 + FieldBusFamily + 40;
		public const int SiProfibus = 0X10000 + FieldBusFamily + 43;
		public const int SiDeviceNet = 0X10000 + FieldBusFamily + 47;
		public const int SiCanOpen = 0X10000 + FieldBusFamily + 48;

		/* -----------------------------------------------
		 * Safe Options
		 *  -----------------------------------------------
		 * */
		[Obsolete("Use MiS210")]
		public const int SiNetworkSafety = 0X10000 + SafetyFamily + 2;
		/// <summary>
		/// The same value as the obsolete SiNetworkSafety, so both names match the same devices.
		/// </summary>
		public const int MiS210 = 0X10000 + SafetyFamily + 2;
		public const int MiS250 = 0X10000 + SafetyFamily + 3;

		/// <summary>
		/// True for any multiple of 100, including 0. It separates bare option family numbers from
		/// product IDs in IsFamily.
		/// </summary>
		private static bool IsOptionFamily(int familyId)
		{
			return (familyId % PositionFeedbackFamily) == 0;
		}

		/// <summary> Extracts the Device Type from ProductId. </summary>
		/// <returns> DeviceType. </returns>
		public static DeviceType GetDeviceType(int productId)
		{
			// Arithmetic shift: 0x10191 gives 1 (option) and 0x0101 gives 0 (drive). A negative ID
			// stays negative and reads as Unknown.
			switch (productId >> 16)
			{
				case 0:
					return DeviceType.Drive;
				case 1:
					return DeviceType.Option;
				default:
					return DeviceType.Unknown;
			}
		}

		/// <summary> Extracts the Device Family from ProductId .</summary>
		/// <returns> Family of the device with respect to device type.	
		/// Drive: The Drive family recognized, example here is Helium(0x02).
		/// Option: The family recongnized,  example here is MC200(PTI200V2:103).
		/// </returns>
		public static int GetFamily(int productId)
		{
			var deviceType = GetDeviceType(productId);

			switch (deviceType)
			{
				case DeviceType.Drive:
					// Second byte: 0x0203 gives 2.
					return (productId & 0xFF00) >> 8;
				case DeviceType.Option:
					// Integer division drops the product number: 0x10000 + 313 gives 313, then
					// 300.
					return (productId & OptionIdMask) / PositionFeedbackFamily * PositionFeedbackFamily;
				default:
					// -1 marks an unknown device type here and in GetProduct.
					return -1;
			}
		}

		/// <summary> Extracts the Device's product Id from ProductId. </summary>
		/// <returns> Product of the device. </returns>
		public static int GetProduct(int productId)
		{
			switch (GetDeviceType(productId))
			{
				case DeviceType.Drive:
					// Low byte only, so a whole-family drive ID such as 0x0200 gives product 0.
					return productId & DerivativeMask;
				case DeviceType.Option:
					// Keeps family plus number, e.g. 313 rather than 13.
					return productId & OptionIdMask;
				default:
					return -1;
			}
		}

		/// <summary> Match the input classifier with the input productId. </summary>
		/// <returns> True if the input `classifier` refers to the product. </returns>
		public static bool Is(this IClassifier classifier, int productId)
		{
			return IsOneOf(classifier, productId);
		}

		/// <summary> Gets true if the classifier belongs to the same family. </summary>
		/// <returns> True If the classifier is of the family. </returns>
		public static bool IsFamily(this IClassifier classifier, int familyId)
		{
			// Values up to 255, or multiples of 100, are taken as bare family numbers and compared
			// directly; for example, 2 matches Helium drives. Any other value goes through IsOneOf
			// as a product ID. For example, 0x0200 (512) becomes drive family 2, product 0, and
			// also matches every Helium drive.
			if (familyId <= DerivativeMask || IsOptionFamily(familyId))
			{
				// A null classifier or a null Family gives false.
				return classifier?.Family == null ? false : classifier.Family.Value == familyId;
			}

			return IsOneOf(classifier, familyId);
		}

		/// <summary> Gets true of the classifier is the same as one of the provided productIds. </summary>
		/// <returns> True If the classifier matches one of productId. </returns>
		public static bool IsOneOf(this IClassifier classifier, int productId)
		{
			DeviceType deviceType = GetDeviceType(productId);
			int familyId = GetFamily(productId);
			int product = GetProduct(productId);

			// A product part of 0 matches the whole family. For options, a product part equal to
			// the family (such as the bare FieldBus ID) does too. Once the type matches, Family
			// and Product are read without null checks, so both must be set.
			return classifier != null
				&& classifier.DeviceType == deviceType
				&& classifier.Family.Value == familyId
				&& (product == classifier.Product.Value || product == 0 || (product == familyId && IsOptionFamily(familyId)));
		}

		public static bool IsOneOf(this IClassifier classifier, params int[] productIds)
		{
			// A null classifier, a null array or an empty array all give false. The first match
			// stops the search.
			if (classifier != null && productIds != null)
			{
				foreach (var productId in productIds)
				{
					if (IsOneOf(classifier, productId))
					{
						return true;
					}
				}
			}
			return false;
		}

		public static int OptionId(int optionCode)
		{
			// Low 16 bits: 0x1019F gives 0x019F (415).
			return optionCode & OptionIdMask;
		}

		// The motor and feedback page (071) hides its thermistor and feedback tabs for the Unidrive M70x drives.
		public static readonly int[] UNIDRIVE_M70X = { UnidriveM700, UnidriveM701, UnidriveM702 };

		// The drive 072's motor page gives a control mode parameter: its product id is not in the tree (-1, chosen).
		public const int MD_SQR = -1;
	}
}
