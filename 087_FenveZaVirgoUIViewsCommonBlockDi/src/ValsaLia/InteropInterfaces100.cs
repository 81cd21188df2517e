/*
 * Declares COM-interop enumerations and structures that describe parameters addressed by menu and
 * parameter number. They cover each parameter's type, display format, access status and request
 * flags. A per-parameter record also carries an array of enumeration entries. Guid attributes fix
 * each type's identity, and StructLayout attributes fix field order and packing for marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace ValsaLia
{

	#region Enumerated types

	[Guid("99ED4D7C-831C-4020-B2A9-96D0EC2E5889")]
	public enum enmDisplayFormats
	{
		dfStandard,
		dfDate,
		dfTime,
		dfChar,
		dfBinary,
		dfIPAddr,
		dfMACAddr,
		dfVersion,
		dfSlotMenuPar
	}

	[Guid("27E03DDF-91F2-472E-AFB6-7A410CCECB0E")]
	public enum enmParameterType
	{
		ParTypeBit,
		ParTypeEnum,
		ParTypeNumeric,
		/// <summary>
		/// Value 3 is skipped, so string parameters are 4.
		/// </summary>
		ParTypeString = 4
	}


	[Guid("54330A3C-FF78-480E-9D4D-E0C62EE313D7")]
	public enum enmParameterStatus
	{
		Success,
		ErrorTimeout,
		ErrorUnknown,
		ErrorReadOnly,
		ErrorWriteOnly,
		ErrorOverrange,
		/// <summary>
		/// Values 6 to 9 are unused, and general failure is 10.
		/// </summary>
		ErrorGeneralFail = 10
	}

	/// <summary>
	/// These are separate bits, so asking for both options together gives 0x3.
	/// </summary>
	[Guid("A91FE533-CC89-4CD2-B69E-FE82FE6837DF")]
	public enum enmParameterInfoRequestFlags
	{
		ParamInfoNone = 0,
		ParamInfoNotifyOfUpdates = 0x1,
		ParamInfoAddToDataLoop = 0x2
	}
	#endregion

	#region Structures

	/// <summary>
	/// Sequential layout with 4-byte packing, and both strings are marshalled as BSTRs.
	/// </summary>
	[Guid("9114B6E9-AD67-448F-876C-6FD14C34BCEB"), StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ParameterEnumInfo
	{
		public int Value;
		[MarshalAs(UnmanagedType.BStr)]
		public string ShortString;
		[MarshalAs(UnmanagedType.BStr)]
		public string LongString;
	}

	[Guid("EAD087C5-3CBA-4D75-8FD5-058F39F588AA"), StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct ParameterInfo
	{
		public int MenuNumber;
		public int ParameterNumber;
		public short IsValid;
		public enmParameterType Type;
		[MarshalAs(UnmanagedType.BStr)]
		public string Caption;
		[MarshalAs(UnmanagedType.BStr)]
		public string Description;
		[MarshalAs(UnmanagedType.BStr)]
		public string Units;
		public int Minimum;
		public int Maximum;
		public int Default;
		/// <summary>
		/// The current value is 64-bit, while the minimum, maximum and default are 32-bit.
		/// </summary>
		public Int64 CurrentValue;
		public ushort Precision;
		public short Readable;
		public short Writable;
		public short Protected;
		public short Destination;
		public short NoDefault;
		public short Cloneable;
		public short RatingDependent;
		public short AddedToDataLoop;
		public enmDisplayFormats DisplayFormat;
		public ushort Size;
		/// <summary>
		/// Marshalled as a SAFEARRAY of records whose element type is fixed to ParameterEnumInfo.
		/// </summary>
		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_RECORD, SafeArrayUserDefinedSubType = typeof(ParameterEnumInfo))]
		public Array EnumValues;
	}
	#endregion
}
