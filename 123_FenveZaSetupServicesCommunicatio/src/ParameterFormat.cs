/*
 * Decodes one integer format word returned for a parameter. Single bits are masked into read-only
 * flags, and a decimal-place field is shifted out. Each instance holds only the word given at
 * construction, so every property is computed on each read and never changes.
 */
namespace FenveZa.Setup.Services.Communications.ECMP
{
	public class ParameterFormat
	{
		/// <summary>
		/// Single-bit masks give one flag each, while DPX, DFX and UNITSX cover several bits as
		/// fields.
		/// </summary>
		private enum FORMAT_MASK
		{
			FORMAT_MASK_BU = 0x0001,
			FORMAT_MASK_W = 0x0002,
			FORMAT_MASK_NR = 0x0004,
			FORMAT_MASK_PT = 0x0008,
			FORMAT_MASK_NV = 0x0010,
			FORMAT_MASK_NC = 0x0020,
			FORMAT_MASK_RA = 0x0040,
			FORMAT_MASK_ND = 0x0080,
			FORMAT_MASK_DPX = 0x0F00,
			FORMAT_MASK_VM = 0x1000,
			FORMAT_MASK_TE = 0x2000,
			FORMAT_MASK_DE = 0x4000,
			FORMAT_MASK_FI = 0x8000,
			FORMAT_MASK_PR = 0x010000,
			FORMAT_MASK_DFX = 0x1E0000,
			FORMAT_MASK_FL = 0x200000,
			FORMAT_MASK_UNITSX = 0xFC00000
		}
	
		private int mFormat;
		public ParameterFormat(int Format)
		{
			mFormat = Format;
		}
		public bool BitDefaultUnipolar
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_BU) != 0;
			}
		}
		public bool WriteAllowed
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_W) != 0;
			}
		}
		public bool ReadNotAllowed
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_NR) != 0;
			}
		}
		public bool Protected
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_PT) != 0;
			}
		}
		public bool NotVisible
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_NV) != 0;
			}
		}
		public bool NotClonable
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_NC) != 0;
			}
		}
		public bool VoltageOrCurrentRatingDependent
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_RA) != 0;
			}
		}
		public bool NoDefault
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_ND) != 0;
			}
		}

		public bool VariableMaximumAndMinimum
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_VM) != 0;
			}
		}

		public bool StringParameter
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_TE) != 0;
			}
		}

		public bool DestinationSetupParameter
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_DE) != 0;
			}
		}

		public bool FilteredWhenDisplayed
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_FI) != 0;
			}
		}


		public int NumOfDecimalPlaces
		{
			get
			{
				// Takes bits 8–11, the same bits as FORMAT_MASK_DPX, so a word of 0x0305 gives
				// (0x0305 >> 8) & 0xF = 3.
				return (mFormat >> 8) & 0xF;
			}
		}

		public bool FloatingPointValue
		{
			get
			{
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_FL) != 0;
			}
		}

		public bool DisplayFormat
		{
			get
			{
				// DFX spans bits 17–20, so this is true when any of them is set and does not
				// report which display format.
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_DFX) != 0;
			}
		}

		public bool PseudoReadOnly
		{
			get
			{
				// Bit 16 is tested on its own, separate from the DFX bits just above it.
				return (mFormat & (int)FORMAT_MASK.FORMAT_MASK_PR) != 0;
			}
		}

	}
}
