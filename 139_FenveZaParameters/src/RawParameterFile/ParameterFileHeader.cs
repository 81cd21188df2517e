#region usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Slots;

#endregion

namespace FenveZa.Parameters.RawParameterFile
{
	/// <summary>
	/// Describes the header used in binary parameter files.
	/// </summary>
	public struct ParameterFileHeader
	{
		/// <summary>
		/// Selects which decimal-place count GetCurrentRatingDPs returns for a rating, so each
		/// current field is scaled consistently when written and read back.
		/// </summary>
		private enum CurrentRating
		{
			HeavyDuty,
			NormalDuty,
			FullScaleKc
		}

		/// <summary>
		/// Zero bytes after the last header field; Serialize writes them and Deserialize skips
		/// them, so the two must stay equal. A full header is 15 words (60 bytes) plus this, 80
		/// bytes in all.
		/// </summary>
		private const int HeaderPadding = 20;
		// Identifiers held in the first word
		private const uint DiffParFileId = 0x50415200;
		private const uint MacroFileId = 0x4D414300;
		private const uint RawParFileId = 0x52504600;

		/// <summary>
		/// Holds the cached device configuration.
		/// </summary>
		private IDeviceConfiguration _cachedDeviceConfig;

		/// <summary>
		/// First word of every file; FileType, HasDeviceInfo and Serialize all branch on it, and a
		/// value outside the three known identifiers makes FileType Unknown.
		/// </summary>
		private uint Identifier;

		/// <summary>
		/// Gets a value indicating whether the header is the result of some valid data being deserialised from a file.
		/// </summary>
		public bool IsValid { get; private set; }

		/// <summary>
		/// Gets the type of the file as determined by the file's header.
		/// </summary>
		public RawParameterFileType FileType
		{
			get
			{
				switch (Identifier)
				{
					case DiffParFileId:
						return RawParameterFileType.DifferenceFromDefault;
					case MacroFileId:
						return RawParameterFileType.Macro;
					case RawParFileId:
						return RawParameterFileType.Normal;
					default:
						return RawParameterFileType.Unknown;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the file has device information within it.
		/// </summary>
		public bool HasDeviceInfo
		{
			// Normal files hold only the identifier, so every other header field is zero and is
			// not device data.
			get { return IsValid && (Identifier == DiffParFileId || Identifier == MacroFileId); }
		}

		/// <summary>
		/// The version of the file header.
		/// </summary>
		public uint Version;

		/// <summary>
		/// The drive mode.
		/// </summary>
		public uint DriveMode;

		/// <summary>
		/// The cloning flag; a value of 4 marks the file as bootable.
		/// </summary>
		public uint Cloning;

		/// <summary>
		/// The maximum heavy duty current rating.
		/// </summary>
		public uint MaximumHeavyDutyRating;

		/// <summary>
		/// The maximum rated current.
		/// </summary>
		public uint MaximumRatedCurrent;

		/// <summary>
		/// The full scale current (Kc).
		/// </summary>
		public uint FullScaleCurrent;

		/// <summary>
		/// The voltage rating code.
		/// </summary>
		public uint VoltageRating;

		/// <summary>
		/// The defaults that were previously loaded.
		/// </summary>
		public uint DefaultsPreviouslyLoaded;

		/// <summary>
		/// The drive derivative.
		/// </summary>
		public uint DriveDerivative;

		/// <summary>
		/// The identifier of the option in slot 1.
		/// </summary>
		public uint Slot1Id;

		/// <summary>
		/// The identifier of the option in slot 2.
		/// </summary>
		public uint Slot2Id;

		/// <summary>
		/// The identifier of the option in slot 3.
		/// </summary>
		public uint Slot3Id;

		/// <summary>
		/// The identifier of the option in slot 4.
		/// </summary>
		public uint Slot4Id;

		/// <summary>
		/// The drive family.
		/// </summary>
		public uint DriveFamily;

		/// <summary>
		/// Gets or sets a value indicating whether the parameter file indicates it would be bootable.
		/// </summary>
		public bool Bootable
		{
			// Bootable is reported only for the header types that actually store the cloning word.
			get { return HasDeviceInfo && this.Cloning == 0x4; }
			set { Cloning = (uint) (value ? 0x4 : 0x0); }
		}

		/// <summary>
		/// Creates a header from a given device.
		/// </summary>
		/// <param name="device">The device to create a header from.</param>
		/// <param name="type">The type of header to create.</param>
		/// <param name="fallbackConfiguration">If the device doesn't contain classifier or model data and this value is supplied, it is used for the file header.</param>
		/// <param name="useNormalDuty">If the parameter value for the current limit isn't available, this value indicates whether to use the normal duty or full scale kc value instead.</param>
		/// <returns>The created file header for the device.</returns>
		public static ParameterFileHeader FromDevice(IDeviceConfiguration device, RawParameterFileType type, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false)
		{
			if (device == null) { throw new ArgumentNullException("device"); }

			if (type == RawParameterFileType.Normal)
			{
				// A Normal header carries nothing but the identifier, so the device is only
				// null-checked and never read.
				return new ParameterFileHeader { Identifier = RawParFileId, IsValid = true };
			}

			if (type != RawParameterFileType.Macro && type != RawParameterFileType.DifferenceFromDefault)
			{
				throw new ArgumentOutOfRangeException("type");
			}

			var header = new ParameterFileHeader();
			header.Identifier = type == RawParameterFileType.Macro ? MacroFileId : DiffParFileId;

			// Each of model, mode and region falls back to the fallback configuration on its own,
			// so a header can mix values from both sources.
			var model = device.Model ?? (fallbackConfiguration == null ? null : fallbackConfiguration.Model);
			var mode = device.Mode ?? (fallbackConfiguration == null ? null : fallbackConfiguration.Mode);
			var region = device.Region ?? (fallbackConfiguration == null ? null : fallbackConfiguration.Region);

			var hdCurrent = new FixedPointValue();
			var ndCurrent = new FixedPointValue();
			var kcCurrent = new FixedPointValue();
			if (model != null)
			{
				var devFamily = device.Classifier?.Family?.Value ?? 0;
				// Currents are stored as fixed-point integers whose decimal places depend on
				// family and rating. For example, 12.5 A at 3 decimal places becomes 12500, and at
				// 2 decimal places becomes 1250. A failed parse leaves the value at its default.
				FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), System.Globalization.NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(devFamily, CurrentRating.HeavyDuty), out hdCurrent);
				FixedPointValue.TryParse(GetBaseValueString(model, "NDDriveRatedCurrentA"), System.Globalization.NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(devFamily, CurrentRating.NormalDuty), out ndCurrent);
				FixedPointValue.TryParse(GetBaseValueString(model, "FullScaleCurrentKc"), System.Globalization.NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(devFamily, CurrentRating.FullScaleKc), out kcCurrent);

				// A model without a normal duty rating reuses the heavy duty current, scaled with
				// the normal duty decimal places, so the two header fields can differ by a factor
				// of ten for families 1 and 3.
				if (ndCurrent.Value == 0)
				{
					FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), System.Globalization.NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(devFamily, CurrentRating.NormalDuty), out ndCurrent);
				}

				// Scales the per-unit ratings by the multiplier. For example, 12500 with a
				// multiplier of 3 is stored as 37500. GetModel does not reverse this.
				if (model.Multiplier > 1)
				{
					header.MaximumHeavyDutyRating = (uint) (hdCurrent.Value * model.Multiplier);
					header.MaximumRatedCurrent = (uint) (ndCurrent.Value * model.Multiplier);
					header.FullScaleCurrent = (uint) (kcCurrent.Value * model.Multiplier);
				}
				else
				{
					header.MaximumHeavyDutyRating = (uint) hdCurrent.Value;
					header.MaximumRatedCurrent = (uint) ndCurrent.Value;
					header.FullScaleCurrent = (uint) kcCurrent.Value;
				}

				header.VoltageRating = GetDeviceVoltageCode(device.Classifier, model);
			}

			if (mode != null)
			{
				header.DriveMode = (uint) mode.Value;
			}
			if (region != null)
			{
				header.DefaultsPreviouslyLoaded = (uint) region.Value;
			}

			if (device.Classifier != null && device.Classifier.DeviceType == DeviceType.Drive)
			{
				if (device.Classifier.Family != null)
				{
					header.DriveFamily = (uint) device.Classifier.Family.Value;
				}
				if (device.Classifier.Product != null)
				{
					header.DriveDerivative = (uint) device.Classifier.Product.Value;
				}

				// Obtain the option ids from each of the devices
				var optionDeviceConfigs = new Dictionary<int, IDeviceConfiguration>();
				// A device from a file exposes its slots directly; otherwise only occupied slots
				// of the device, or failing that of the fallback, are collected. A duplicate slot
				// number makes Dictionary.Add throw.
				if (device is IFileSlotAccessor)
				{
					foreach (var slot in (device as IFileSlotAccessor).Slots)
					{
						optionDeviceConfigs.Add(slot.SlotNumber, (IDeviceConfiguration) slot);
					}
				}
				else
				{
					var slotAccessor = (device as ISlotAccessor) ?? (fallbackConfiguration as ISlotAccessor);

					if (slotAccessor != null)
					{
						foreach (var slot in slotAccessor.Slots)
						{
							if (slot.Device != null)
							{
								optionDeviceConfigs.Add(slot.Number, (IDeviceConfiguration) slot.Device);
							}
						}
					}

				}
				
				foreach (var slot in optionDeviceConfigs)
				{
					if (slot.Value.Classifier != null && slot.Value.Classifier.Product != null)
					{
						// Only slots 1 to 4 have header fields; option devices in any other slot
						// are dropped.
						switch (slot.Key)
						{
							case 1:
								header.Slot1Id = (uint) slot.Value.Classifier.Product.Value;
								break;
							case 2:
								header.Slot2Id = (uint) slot.Value.Classifier.Product.Value;
								break;
							case 3:
								header.Slot3Id = (uint) slot.Value.Classifier.Product.Value;
								break;
							case 4:
								header.Slot4Id = (uint) slot.Value.Classifier.Product.Value;
								break;
						}
					}
				}
			}

			header.IsValid = true;
			return header;
		}

		/// <summary>
		/// Creates a header from a device model within a parameter file for a slot.
		/// </summary>
		/// <param name="file">The parameter file holding a drive model within.</param>
		/// <param name="slotNumber">The slot number for the device.</param>
		/// <param name="useNormalDuty">If the parameter value for the current limit isn't available, this value indicates whether to use the normal duty or full scale kc value instead.</param>
		/// <param name="fileType">The type of header to create.</param>
		/// <returns>The created <see cref="ParameterFileHeader" />.</returns>
		/// <param name="fallbackConfiguration">If the device doesn't contain classifier or model data and this value is supplied, it is used for the file header.</param>
		public static ParameterFileHeader FromParameterFile(IParameterFile file, int slotNumber, RawParameterFileType fileType, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false)
		{
			if (file == null) { throw new ArgumentNullException("file"); }

			return FromDevice(((IFileSlotAccessor) file).Slot(slotNumber), fileType, fallbackConfiguration, useNormalDuty);
		}

		/// <summary>
		/// Reads a parameter file from a specified path on the disk.
		/// </summary>
		/// <param name="path">The path of the file to load.</param>
		/// <returns>The created parameter file header if the file is valid/present, or an invalid file header.</returns>
		public static ParameterFileHeader Read(string path)
		{
			try
			{
				// Any failure to open or parse, including a missing file or a short stream, yields
				// a default header with IsValid false instead of an exception.
				using (var reader = new Common.Utils.IO.EndianBinaryReader(File.OpenRead(path)))
				{
					return Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return new ParameterFileHeader();
			}
		}
		/// <summary>
		/// Reads a parameter file header from the supplied reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The created parameter file header from the reader stream.</returns>
		public static ParameterFileHeader Deserialize(BinaryReader reader)
		{
			var header = new ParameterFileHeader();

			// An unknown identifier leaves IsValid false and consumes only these 4 bytes from the
			// stream.
			header.Identifier = reader.ReadUInt32();

			// Macro and difference from default files carry the full header.
			if (header.Identifier == MacroFileId || header.Identifier == DiffParFileId)
			{
				// Field order here must match Serialize exactly, because the format has no field
				// tags.
				header.Version = reader.ReadUInt32();
				header.DriveMode = reader.ReadUInt32();
				header.Cloning = reader.ReadUInt32();
				header.MaximumHeavyDutyRating = reader.ReadUInt32();
				header.MaximumRatedCurrent = reader.ReadUInt32();
				header.FullScaleCurrent = reader.ReadUInt32();
				header.VoltageRating = reader.ReadUInt32();
				header.DefaultsPreviouslyLoaded = reader.ReadUInt32();
				header.DriveDerivative = reader.ReadUInt32();
				header.Slot1Id = reader.ReadUInt32();
				header.Slot2Id = reader.ReadUInt32();
				header.Slot3Id = reader.ReadUInt32();
				header.Slot4Id = reader.ReadUInt32();
				header.DriveFamily = reader.ReadUInt32();

				// Skip the padding at the end of the header.
				reader.BaseStream.Seek(HeaderPadding, SeekOrigin.Current);

				header.IsValid = true;
			}
			// A raw parameter file only holds the identifier.
			else if (header.Identifier == RawParFileId)
			{
				header.IsValid = true;
			}

			return header;
		}

		/// <summary>
		/// Writes the header to a serialized stream.
		/// </summary>
		/// <param name="writer">The writer that should be used to write the data.</param>
		/// <exception cref="InvalidOperationException">The header is not valid.</exception>
		public void Serialize(BinaryWriter writer)
		{
			if (!IsValid) { throw new InvalidOperationException("Header is not valid"); }

			if (FileType == RawParameterFileType.Normal)
			{
				writer.Write(RawParFileId);
				return;
			}

			// Everything that is not Normal is written as either Macro or difference-from-default,
			// so IsValid being true is all that keeps Unknown out of this branch.
			writer.Write(FileType == RawParameterFileType.Macro ? MacroFileId : DiffParFileId);
			writer.Write(Version);
			writer.Write(DriveMode);
			writer.Write(Cloning);
			writer.Write(MaximumHeavyDutyRating);
			writer.Write(MaximumRatedCurrent);
			writer.Write(FullScaleCurrent);
			writer.Write(VoltageRating);
			writer.Write(DefaultsPreviouslyLoaded);
			writer.Write(DriveDerivative);
			writer.Write(Slot1Id);
			writer.Write(Slot2Id);
			writer.Write(Slot3Id);
			writer.Write(Slot4Id);
			writer.Write(DriveFamily);

			writer.Write(new byte[HeaderPadding]);
		}

		/// <summary>
		/// Families 1 and 3 store heavy duty current with 2 decimal places; every other combination
		/// uses 3, including unknown families.
		/// </summary>
		private static int GetCurrentRatingDPs(int family, CurrentRating c)
		{
			switch (family)
			{
				case 0:
					return 3;
				case 1:
				case 3:
					return c == CurrentRating.HeavyDuty ? 2 : 3;
				case 2:
					return 3;
				default:
					return 3;
			}
		}

		/// <summary>
		/// The voltage code table depends on family, so the same voltage encodes differently. For
		/// example, 400 V is code 1 for family 0 but code 2 for families 1 to 3. An unlisted
		/// voltage or family gives code 0.
		/// </summary>
		private static uint GetDeviceVoltageCode(IClassifier classifier, IModel model)
		{
			var code = 0;
			if (classifier != null && classifier.Family != null && model != null)
			{
				switch (classifier.Family.Value)
				{
					case 0:
						switch (model.Voltage)
						{
							case 200: code = 0; break;
							case 400: code = 1; break;
							case 575: code = 2; break;
							case 690: code = 3; break;
						}
						break;
					case 1:
					case 2:
					case 3:
						switch (model.Voltage)
						{
							case 110: code = 0; break;
							case 200: code = 1; break;
							case 400: code = 2; break;
							case 575: code = 3; break;
							case 690: code = 4; break;
						}
						break;
				}
			}
			return (uint) code;
		}

		private static string GetBaseValueString(IModel model, string propertyName)
		{
			// A missing or non-constant property yields "0.0", which parses to a zero current
			// rather than failing.
			var p = model.Property(propertyName) as Properties.IConstantValueProperty;

			if (p != null)
			{
				return p.BaseValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			return "0.0";
		}

		/// <summary>
		/// Gets the actual voltage rating value the drive is rated for.
		/// </summary>
		public int ActualVoltage
		{
			// Inverse of GetDeviceVoltageCode. An unlisted code or family gives 0, while an
			// unlisted voltage was written as code 0 and so reads back as 200 V or 110 V depending
			// on family.
			get
			{
				var code = 0;
				if (FileType == RawParameterFileType.Normal) { return 0; }
				switch (this.DriveFamily)
				{
					case 0:
						switch (VoltageRating)
						{
							case 0: code = 200; break;
							case 1: code = 400; break;
							case 2: code = 575; break;
							case 3: code = 690; break;
						}
						break;
					case 1:
					case 2:
					case 3:
						switch (VoltageRating)
						{
							case 0: code = 110; break;
							case 1: code = 200; break;
							case 2: code = 400; break;
							case 3: code = 575; break;
							case 4: code = 690; break;
						}
						break;
				}

				return code;
			}
		}

		/// <summary>
		/// Gets the model from this header.
		/// </summary>
		/// <param name="overridingClassifier">If supplied, the created model object has the supplied classifier.</param>
		/// <param name="overridingModel">If supplied, the created model object is used in the device configuration.</param>
		/// <returns>The model, or null if this header doesn't represent a file containing device data.</returns>
		public IDeviceConfiguration GetDeviceConfiguration(IClassifier overridingClassifier = null, IModel overridingModel = null)
		{
			if (!IsValid || FileType == RawParameterFileType.Normal)
			{
				return null;
			}

			// The cached object is stored only in this struct instance, so copies do not share it.
			// After the first call on an instance, later calls return that result and ignore any
			// new overriding arguments.
			return _cachedDeviceConfig ?? (_cachedDeviceConfig = new DeviceConfiguratonInfo(this, overridingClassifier, overridingModel));
		}

		/// <summary>
		/// Gets the model from this header.
		/// </summary>
		/// <returns>The model, or null if this header doesn't represent a file containing device data.</returns>
		public IModel GetModel()
		{
			if (!IsValid || FileType == RawParameterFileType.Normal)
			{
				return null;
			}

			// Turns stored integers back into decimal strings with the same decimal places used
			// when writing. For example, 12500 at 3 places becomes "12.500".
			return new Model
				{
					// These numbers aren't multiplied by the multiplier, make sure that's considered. 
					HDDriveRatedCurrentA = new PValue(MaximumHeavyDutyRating, GetCurrentRatingDPs((int) DriveFamily, CurrentRating.HeavyDuty), ValueStatus.Ok).ToString(CultureInfo.InvariantCulture),
					NDDriveRatedCurrentA = new PValue(MaximumRatedCurrent, GetCurrentRatingDPs((int) DriveFamily, CurrentRating.NormalDuty), ValueStatus.Ok).ToString(CultureInfo.InvariantCulture),
					FullScaleCurrentKc = new PValue(FullScaleCurrent, GetCurrentRatingDPs((int) DriveFamily, CurrentRating.FullScaleKc), ValueStatus.Ok).ToString(CultureInfo.InvariantCulture),
					Voltage = ActualVoltage
				};
		}

		/// <summary>
		/// Returns a string representation of the model.
		/// </summary>
		/// <returns>A string representation of the model.</returns>
		public override string ToString()
		{
			if (!IsValid)
			{
				return "Invalid header";
			}

			if (FileType != RawParameterFileType.Normal)
			{
				return
					string.Format(
								"Binary File Header: Version={0}, Drive Mode={1}, HeavyDutyRating={2}, Voltage={3}, Family={4}, Derivative={5}, Option1={6}, Option2={7}, Option3={8}, Option4={9}, MaxRatedCurrent={10}, LastDef={11}, Cloning={12}, FileType={13}, FullScaleCurrentKc={14}\r\n",
								Version, DriveMode, MaximumHeavyDutyRating, VoltageRating, DriveFamily, DriveDerivative, Slot1Id, Slot2Id, Slot3Id, Slot4Id, MaximumRatedCurrent, DefaultsPreviouslyLoaded,
								Cloning, FileType == RawParameterFileType.Macro ? "Macro(MAC)" : "DefaultDiffs(PAR)", FullScaleCurrent);
			}
			
			return "Binary File Header: Type=Raw(RPF)\n";
		}
	}
}
