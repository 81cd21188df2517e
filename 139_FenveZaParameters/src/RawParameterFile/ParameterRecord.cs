#region usings

using System;
using System.IO;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.Values;

#endregion

namespace FenveZa.Parameters.RawParameterFile
{
	/// <summary>
	/// Represents a parameter value in a a binary parameter file.
	/// </summary>
	public abstract class ParameterRecord : IComparable<ParameterRecord>
	{
		/// <summary>
		/// Gets or sets the menu number the parameter is in.
		/// </summary>
		public int Menu { get; set; }

		/// <summary>
		/// Gets or sets the parameter number within the menu.
		/// </summary>
		public int Parameter { get; set; }

		/// <summary>
		/// Gets or sets the parameter value.
		/// </summary>
		public ulong Value { get; set; }

		/// <summary>
		/// Compares the the supplied parameter record to see which should be before this one when ordering a list of parameters.
		/// </summary>
		/// <param name="other">The other <see cref="ParameterRecord"/> to consider.</param>
		/// <returns>A value indicating which parameter record should be ahead of the other.</returns>
		public int CompareTo(ParameterRecord other)
		{
			// The sort key packs menu above parameter. For example, menu 5, parameter 3 gives
			// 327683.
			var thisValue = (Menu << 16) + Parameter;
			var otherValue = (other.Menu << 16) + other.Parameter;

			// Sorting orders records from the lowest menu and parameter up.
			if (otherValue < thisValue)
			{
				return 1;
			}
			if (otherValue > thisValue)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Serializes a parameter record to the supplied binary writer.
		/// </summary>
		/// <param name="writer">The binary writer to serialize data to.</param>
		/// <param name="previousParameter">The previous parameter that has been serialized. This can be used to determine whether this is a short form parameter or not.</param>
		public abstract void Serialize(BinaryWriter writer, ParameterRecord previousParameter);
	}

	/// <summary>
	/// Describes a parameter value within a macro (MAC) type file.
	/// </summary>
	public class MacroParameterRecord : ParameterRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MacroParameterRecord"/> class.
		/// </summary>
		public MacroParameterRecord()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MacroParameterRecord"/> class.
		/// </summary>
		/// <param name="p">The parameter to create the record from.</param>
		public MacroParameterRecord(IParameter p)
		{
			Menu = p.MenuNumber;
			Parameter = p.Number;

			// A negative value is kept as its two's-complement bit pattern, so the low 32 bits
			// written by Serialize round-trip when read as signed.
			Value = p.Value < 0 ? unchecked(((ulong) p.Value.FixedPointValue)) : p.Value.UnsignedFixedPointValue;
		}

		/// <summary>
		/// Deserializes the specified reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The deserialized macro parameter record.</returns>
		public static MacroParameterRecord Deserialize(BinaryReader reader)
		{
			// A record is 6 bytes: a 1-byte menu, a 1-byte parameter and a 4-byte value. It has no
			// size, format or follow-on encoding.
			return new MacroParameterRecord
				{
					Menu = reader.ReadByte(),
					Parameter = reader.ReadByte(),
					Value = reader.ReadUInt32(),
				};
		}

		/// <summary>
		///Writes the parameter to the supplied binary writer.
		/// </summary>
		/// <param name="writer">The writer that the serialized data should be written to.</param>
		/// <param name="previousParameter">The previous parameter that has been serialized. This can be used to determine whether this is a short form parameter or not.</param>
		public override void Serialize(BinaryWriter writer, ParameterRecord previousParameter)
		{
			// Menu and parameter numbers above 255 are truncated, and only the low 32 bits of
			// Value are kept.
			writer.Write((byte) Menu);
			writer.Write((byte) Parameter);
			writer.Write((int) Value);
		}

		/// <summary>
		/// Gets the parameter as a full parameter object.
		/// </summary>
		public Parameter AsParameter
		{
			get
			{
				return new Parameter(Menu, Parameter, ValueAsPValue(0, true))
					{
						Size = 32
					};
			}
		}

		/// <summary>
		/// Gets the value contained within this parameter as a <see cref="PValue"/>.
		/// </summary>
		/// <param name="precision">The precision to use when transforming the value.</param>
		/// <param name="signed">A value specifying whether the PValue is signed or not.</param>
		/// <returns>The particular parameter value as a <see cref="PValue"/>.</returns>
		public PValue ValueAsPValue(int precision, bool signed)
		{
			// When the value is signed, anything above int.MaxValue is read as negative. For
			// example, 0xFFFFFFFF becomes -1.
			if (!signed || Value <= int.MaxValue)
			{
				return new PValue(Value, precision, ValueStatus.Ok);
			}

			return new PValue(unchecked((int) Value), precision);
		}

		/// <summary>
		/// Returns a short string representation of the parameter.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Parameter {0:d2}.{1:d3}; Value={2}", Menu, Parameter, Value);
		}
	}

	/// <summary>
	/// Represents a serialised parameter from a binary difference from default (.par) or old style data set (*.rpf) file.
	/// </summary>
	public class RawParameterRecord : ParameterRecord
	{
		// Control flag values
		private const int FollowOnParameterFlag = 1 << 7;
		/// <summary>
		/// Bits 7 and 6 of the leading size byte are these flags, bits 4 and 5 must be zero, and
		/// bits 0 to 3 hold the value size in bytes. For example, 0x84 is a 4-byte value for the
		/// parameter following the previous one.
		/// </summary>
		private const int FollowOnFormatFlag = 1 << 6;

		// 32 bit parameter format information

		/// <summary>
		/// Gets the parameter format flags.
		/// </summary>
		public ParameterFormat Format { get; private set; }

		/// <summary>
		/// Gets the size of the value.
		/// </summary>
		public byte Size { get; private set; }

		/// <summary>
		/// Gets the value contained within this parameter as a <see cref="PValue"/>.
		/// </summary>
		public PValue ValueAsPValue
		{
			get
			{
				var p = (PValue) 0;
				try
				{
					// An unsupported size leaves the value at 0. BU selects an unsigned read and
					// its absence a signed read of the same bits. For example, a 1-byte 0xFF is
					// 255 with BU set and -1 without it.
					switch (Size)
					{
						case 1:
							if (Format.DecimalPlaces == 0)
							{
								p = Format.BU ? new PValue((byte) Value) : new PValue(unchecked((sbyte) Value));
							}
							else
							{
								p = Format.BU ? new PValue(unchecked((byte) Value), Format.DecimalPlaces) : new PValue(unchecked((sbyte) Value), Format.DecimalPlaces);
							}
							break;
						case 2:
							if (Format.DecimalPlaces == 0)
							{
								p = Format.BU ? new PValue(unchecked((ushort) Value)) : new PValue(unchecked((short) Value));
							}
							else
							{
								p = Format.BU ? new PValue(unchecked((ushort) Value), Format.DecimalPlaces) : new PValue(unchecked((short) Value), Format.DecimalPlaces);
							}
							break;
						case 4:
							if (Format.DecimalPlaces == 0)
							{
								p = Format.BU ? new PValue(unchecked((uint) Value), 0, ValueStatus.Ok) : new PValue(unchecked((int) Value));
							}
							else
							{
								p = Format.BU ? new PValue(unchecked((uint) Value), Format.DecimalPlaces, ValueStatus.Ok) : new PValue(unchecked((int) Value), Format.DecimalPlaces);
							}
							break;
						case 8:
							p = Format.BU ? new PValue(Value, Format.DecimalPlaces, ValueStatus.Ok) : new PValue(unchecked((long) Value), Format.DecimalPlaces, ValueStatus.Ok);
							break;
					}
				}
				catch (OverflowException)
				{
					// Probably slot data at a higher precision than this can support
				}

				return p;
			}
		}

		/// <summary>
		/// Gets the parameter value as a full parameter object.
		/// </summary>
		public Parameter AsParameter
		{
			get
			{
				var param = new Parameter(Menu, Parameter, ValueAsPValue)
					{
						Size = Size * 8,
					};
				ParameterFormat.UpdateParameterAttributesFromFormat(param, Format);
				return param;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawParameterRecord"/> class.
		/// </summary>
		public RawParameterRecord()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawParameterRecord"/> class.
		/// </summary>
		/// <param name="p">The <see cref="IParameter"/> to create the parameter record from.</param>
		public RawParameterRecord(IParameter p)
			: this(p, p.Value)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawParameterRecord"/> class.
		/// </summary>
		/// <param name="p">The <see cref="IParameter"/> to create the parameter record from.</param>
		/// <param name="value">The value of the parameter for serialisation</param>
		public RawParameterRecord(IParameter p, PValue value)
		{
			Menu = p.MenuNumber;
			Parameter = p.Number;

			Value = value < 0 ? unchecked(((ulong) value.FixedPointValue)) : value.UnsignedFixedPointValue;

			// Parameter sizes are in bits while Size is in bytes; 1-bit parameters are stored in
			// one byte. For an unrecognised size, 8 bytes are used only if the value exceeds 32
			// bits.
			switch (p.Size)
			{
				case 32: Size = 4; break;
				case 16: Size = 2; break;
				case 1:
				case 8: Size = 1; break;
				case 64: Size = 8; break;
				default: Size = Value > 0xFFFFFFFF ? (byte) 8 : (byte) 4; break;
			}

			Format = ParameterFormat.FromParameter(p);
		}

		/// <summary>
		/// Deserializes the specified reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="previousParameter">The previous parameter: this is required for proper compaction of the data.</param>
		/// <returns>The deserialized record, or null if the record is empty.</returns>
		public static RawParameterRecord Deserialize(BinaryReader reader, ParameterRecord previousParameter)
		{
			var raw = new RawParameterRecord();

			// A zero size byte marks an empty record, and nothing further is read for it.
			var size = reader.ReadByte();

			// If it is all zeroes, just ignore it...
			if (size == 0)
			{
				return null;
			}

			// Detect follow on bytes/formats
			var followOnParameter = (size & FollowOnParameterFlag) != 0;
			var followOnFormat = (size & FollowOnFormatFlag) != 0;

			// Extract the actual size of the parameter for future reading of the data.
			if ((size & (0x30)) != 0)
			{
				throw new InvalidOperationException("Deserialisation failed as parameter record has unexpected flags set.");
			}
			// Only sizes 1, 2, 4 and 8 are accepted below; any other low nibble throws after
			// skipping its data bytes.
			raw.Size = (byte) (size & 0xF);

			// If this is a follow-on parameter (it uses the same parameter set as the last one), carry this across
			if (followOnParameter)
			{
				if (previousParameter != null)
				{
					raw.Menu = previousParameter.Menu;
					// A follow-on record is the next parameter in the same menu, which is the
					// condition Serialize checks before setting the flag.
					raw.Parameter = previousParameter.Parameter + 1;
				}
				else
				{
					throw new InvalidOperationException("Deserialisation failed as parameter record indicated it was a follow-on parameter but no previous parameter record was supplied.");
				}
			}
			else
			{
				// Menu and parameter are 16-bit here, unlike the 1-byte fields of macro records.
				raw.Menu = reader.ReadUInt16();
				raw.Parameter = reader.ReadUInt16();
			}

			// If this is a follow-on format parameter, repeat the format from the previous parameter
			if (!followOnFormat)
			{
				raw.Format = new ParameterFormat(reader.ReadInt32());
			}
			else
			{
				// Format can be inherited only from a raw record, because macro records carry no
				// format.
				if (!(previousParameter is RawParameterRecord))
				{
					throw new InvalidOperationException("Deserialisation failed as parameter record indicated it inherited format data from previous parameter but there wasn't one.");
				}
				raw.Format = ((RawParameterRecord) previousParameter).Format;
			}

			// Read the parameter value
			switch (raw.Size)
			{
				case 1:
					raw.Value = reader.ReadByte();
					break;
				case 2:
					raw.Value = reader.ReadUInt16();
					break;
				case 4:
					raw.Value = reader.ReadUInt32();
					break;
				case 8:
					raw.Value = reader.ReadUInt64();
					break;
				default:
					// Skips the declared data bytes before throwing, so a caller catching the
					// error finds the stream positioned after this record.
					reader.BaseStream.Seek(raw.Size, SeekOrigin.Current);
					throw new InvalidOperationException("Deserialisation failed as parameter record has an unsupported data size of " + raw.Size);
			}

			return raw;
		}

		/// <summary>
		/// Serializes the record to a binary parameter file.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		/// <param name="previousParameter">The previous parameter. This is to determine whether the short form representation can be used.</param>
		public override void Serialize(BinaryWriter writer, ParameterRecord previousParameter)
		{
			// Uses the short form only when this parameter directly follows the previous one,
			// which lets Deserialize rebuild the menu and number without them being stored.
			if (previousParameter != null && previousParameter.Menu == Menu && previousParameter.Parameter == Parameter - 1)
			{
				// Use extended parameter flag
				writer.Write((byte) (Size | FollowOnParameterFlag));
			}
			else
			{
				writer.Write(Size);
				writer.Write((ushort) Menu);
				writer.Write((ushort) Parameter);
			}


			// Always write the format information.
			writer.Write(Format.Format);

			// Writes the low bytes of Value according to Size. Any other Size writes no value, and
			// such a record does not read back.
			if (Size == 1) { writer.Write((byte) Value); }
			else if (Size == 2) { writer.Write((short) Value); }
			else if (Size == 4) { writer.Write((int) Value); }
			else if (Size == 8) { writer.Write((long) Value); }
		}

		/// <summary>
		/// Returns a short string representation of the parameter.
		/// </summary>
		/// <returns>A short representation of the instance.</returns>
		public override string ToString()
		{
			return string.Format("Parameter {0:d2}.{1:d3}; Size={2}; Value={3}; Format=0x{4:X8} ({5})", Menu, Parameter, Size, Value, Format.Format, Format);
		}
	}
}
