#region usings

using System;
using System.Text;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.Values;
using RawParameterFileType = FenveZa.Parameters.RawParameterFile.RawParameterFileType;

#endregion

namespace FenveZa.Parameters.RawParameterFile
{
	/// <summary>
	/// Describes the format of a parameter in a binary parameter file.
	/// </summary>
	public struct ParameterFormat
	{
		/// <summary>
		/// Defines the valid format combination flags for the format value used in older binary parameter files.
		/// </summary>
		[Flags]
		private enum FormatMask
		{
			BU = 1,
			W = 2,
			NR = 4,
			PT = 8,
			NV = 16,
			NC = 32,
			RA = 64,
			ND = 128,
			/// <summary>
			/// Multi-bit fields: DPX is bits 8 to 11, DFX is bits 17 to 20 and UNITSX is bits 22 to
			/// 29. Each is read with a mask and then shifted right by the matching shift value
			/// below.
			/// </summary>
			DPX = 3840,
			VM = 4096,
			TE = 8192,
			DE = 16384,
			FI = 32768,
			PR = 65536,
			DFX = 1966080,
			FL = 2097152,
			UNITSX = 1069547520,

			/// <summary>
			/// These shift counts share the enum with the masks but are plain numbers rather than
			/// flags; they must not be ORed into a format.
			/// </summary>
			DecimalPlacesShift = 8,
			DisplayFormatShift = 17,
			UnitsShift = 22,
		}

		/// <summary>
		/// Creates the parameter format with the supplied raw format.
		/// </summary>
		/// <param name="format">The raw format data to use within this object.</param>
		public ParameterFormat(int format)
		{
			_format = format;
		}

		private readonly int _format;

		/// <summary>
		/// Gets the raw format.
		/// </summary>
		public int Format
		{
			get { return _format; }
		}

		/// <summary>
		/// Gets the units master file identifier.
		/// </summary>
		public int Units
		{
			// Bits 22 to 29 give a range of 0 to 255. For example, a format of 0x00C00000 gives
			// Units 3.
			get { return (_format & (int) FormatMask.UNITSX) >> (int) FormatMask.UnitsShift; }
		}

		/// <summary>
		/// Gets the drive display format to be used when displaying the parameter on a drive keypad.
		/// </summary>
		public int DisplayFormat
		{
			get { return (_format & (int) FormatMask.DFX) >> (int) FormatMask.DisplayFormatShift; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is read-only when it's disabled.
		/// </summary>
		public bool PsuedoReadOnly
		{
			get { return (_format & (int) FormatMask.PR) == (int) FormatMask.PR; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is not to be filtered out since it has rating dependancies.
		/// </summary>
		public bool Filtered
		{
			get { return (_format & (int) FormatMask.FI) == (int) FormatMask.FI; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is a destination parameter.
		/// </summary>
		public bool Destination
		{
			get { return (_format & (int) FormatMask.DE) == (int) FormatMask.DE; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is a string.
		/// </summary>
		public bool StringParameter
		{
			get { return (_format & (int) FormatMask.TE) == (int) FormatMask.TE; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter value isn't based upon the original default specified.
		/// </summary>
		public bool VariableMax
		{
			get { return (_format & (int) FormatMask.VM) == (int) FormatMask.VM; }
		}

		/// <summary>
		/// Gets the supported number of decimal places in the value for the parameter
		/// </summary>
		public int DecimalPlaces
		{
			// Bits 8 to 11 give a range of 0 to 15. For example, a format of 0x00000200 gives 2
			// decimal places.
			get { return (_format & (int) FormatMask.DPX) >> (int) FormatMask.DecimalPlacesShift; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter doesn't have a specified default value.
		/// </summary>
		public bool NoDefault
		{
			get { return (_format & (int) FormatMask.ND) == (int) FormatMask.ND; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter's value is valid for the current rating.
		/// </summary>
		public bool RatingDependant
		{
			get { return (_format & (int) FormatMask.RA) == (int) FormatMask.RA; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter's value cannot be cloned between drives.
		/// </summary>
		public bool NotClonable
		{
			get { return (_format & (int) FormatMask.NC) == (int) FormatMask.NC; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is hidden when the parameter properties are consulted.
		/// </summary>
		public bool NotVisible
		{
			get { return (_format & (int) FormatMask.NV) == (int) FormatMask.NV; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is a protected parameter.
		/// </summary>
		public bool Protected
		{
			get { return (_format & (int) FormatMask.PT) == (int) FormatMask.PT; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is not to be read from the drive. This value is invalid in difference from default files.
		/// </summary>
		public bool NotReadable
		{
			get { return (_format & (int) FormatMask.NR) == (int) FormatMask.NR; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is writeable.
		/// </summary>
		public bool Writable
		{
			get { return (_format & (int) FormatMask.W) == (int) FormatMask.W; }
		}

		/// <summary>
		/// Gets a value indicating whether the parameter is a bipolar parameter. When false, the parameter can only hold and is displayed as an unsigned integer value.
		/// </summary>
		public bool BU
		{
			get { return (_format & (int) FormatMask.BU) == (int) FormatMask.BU; }
		}

		/// <summary>
		///  Updates the parameter attributes of the parameter based upon the supplied parameter format.
		/// </summary>
		/// <param name="p">The parameter to update.</param>
		/// <param name="fmt">The format instance containing the required property values.</param>
		internal static void UpdateParameterAttributesFromFormat(Parameter p, ParameterFormat fmt)
		{
			p.Writeable = fmt.Writable;
			p.Readable = !fmt.NotReadable;
			p.PseudoReadOnly = fmt.PsuedoReadOnly;
			p.Filtered = fmt.Filtered;
			p.Destination = fmt.Destination;
			p.VariableRange = fmt.VariableMax;
			p.Visible = !fmt.NotVisible;
			p.Cloneable = !fmt.NotClonable;
			p.NoDefault = fmt.NoDefault;
			p.Protected = fmt.Protected;
			p.RatingDepedent = fmt.RatingDependant;
			p.Mnemonic = fmt.StringParameter;

			p.UnitId = fmt.Units;
			p.DisplayFormat = fmt.DisplayFormat;
			p.Precision = fmt.DecimalPlaces;

			// For Drp parameters the BU bit carries the default value (1 or 0) rather than
			// signedness, so Signed is left untouched for them.
			if (p.Type == ParameterType.Drp)
			{
				p.Default = (PValue) fmt.BU;
			}
			else
			{
				// A clear BU bit means the parameter is signed.
				p.Signed = !fmt.BU;
			}
		}

		/// <summary>
		/// Creates a rawformat object instance from an <see cref="IParameter"/>.
		/// </summary>
		/// <param name="p">The parameter to create the raw format from.</param>
		/// <returns>The created <see cref="ParameterFormat"/>.</returns>
		public static ParameterFormat FromParameter(IParameter p)
		{
			var format = 0;
			if (p.Writeable) { format |= (int) FormatMask.W; }
			if (!p.Readable) { format |= (int) FormatMask.NR; }
			if (p.PseudoReadOnly) { format |= (int) FormatMask.PR; }
			if (p.Filtered) { format |= (int) FormatMask.FI; }
			if (p.Destination) { format |= (int) FormatMask.DE; }
			if (p.VariableRange) { format |= (int) FormatMask.VM; }
			if (!p.Visible) { format |= (int) FormatMask.NV; }
			if (!p.Cloneable) { format |= (int) FormatMask.NC; }
			if (p.NoDefault) { format |= (int) FormatMask.ND; }
			if (p.Protected) { format |= (int) FormatMask.PT; }
			if (p.RatingDepedent) { format |= (int) FormatMask.RA; }
			if (p.Mnemonic) { format |= (int) FormatMask.TE; }

			// Deal with the non binary values used here...
			format |= (p.DisplayFormat << (int) FormatMask.DisplayFormatShift) & (int) FormatMask.DFX;
			format |= (p.UnitId << (int) FormatMask.UnitsShift) & (int) FormatMask.UNITSX;
			format |= (p.Precision << (int)FormatMask.DecimalPlacesShift) & (int)FormatMask.DPX;

			// For Drp parameters BU carries the default (1 or 0); for all others it marks an
			// unsigned parameter.
			if (p.Type == ParameterType.Drp ? p.Default == 1 : !p.Signed)
			{
				format |= (int) FormatMask.BU;
			}

			return new ParameterFormat(format);
		}

		/// <summary>
		/// Returns a description and representation of this raw format instance.
		/// </summary>
		/// <returns>A string listing the format flags, decimal places, display format and units.</returns>
		public override string ToString()
		{
			var descriptors = new StringBuilder();
			if (BU) { descriptors.Append("BU,"); }
			if (Writable) { descriptors.Append("W,"); }
			if (NotReadable) { descriptors.Append("NR,"); }
			if (Protected) { descriptors.Append("PT,"); }
			if (NotVisible) { descriptors.Append("NV,"); }
			if (NotClonable) { descriptors.Append("NC,"); }
			if (RatingDependant) { descriptors.Append("RA,"); }
			if (NoDefault) { descriptors.Append("ND,"); }
			if (VariableMax) { descriptors.Append("VM,"); }
			if (StringParameter) { descriptors.Append("TE,"); }
			if (Destination) { descriptors.Append("DE,"); }
			if (Filtered) { descriptors.Append("FI,"); }
			if (PsuedoReadOnly) { descriptors.Append("PR,"); }
			descriptors.AppendFormat("DPOS:{0},", DecimalPlaces);
			descriptors.AppendFormat("DisplayFormat:{0},", DisplayFormat);
			descriptors.AppendFormat("Units:{0}", Units);

			return descriptors.ToString();
		}
	}
}
