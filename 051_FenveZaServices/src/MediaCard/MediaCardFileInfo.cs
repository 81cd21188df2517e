/*
 * Describes one file on a media card and works out lazily what it holds. The constructor records
 * the path, size, name and a file number parsed from the name. Type reads the raw parameter header
 * and, only if that is not valid, probes the file for a user program identifier.
 * DeviceConfiguration, GetClassifier and IsForSupportedDevice build on each other: the header
 * selects a supported classifier and a matching model from the device manager, and each result is
 * cached in the fields at the end of the class. ReadParameterFile parses the whole file and can
 * optionally patch its classifier, model and raw values.
 */
using System;
using System.Globalization;
using System.IO;
using FenveZa.Common.Utils.IO;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Services.MediaCard
{
	public class MediaCardFileInfo : IMediaCardFileInfo, IComparable
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// FileNumber is the whole name parsed as an integer, so "007" gives 7, and a name that
		/// does not parse, such as "ABC", gives -1.
		/// </summary>
		public MediaCardFileInfo(FileInfo fi)
		{
			Path = fi.FullName;
			Size = fi.Length;
			Name = fi.Name;

			int fn;
			if (int.TryParse(fi.Name, out fn))
			{
				FileNumber = fn;
			}
			else
			{
				FileNumber = -1;
			}
		}

		/// <summary>
		/// Builds a new instance from the given file and uses none of this instance's state.
		/// </summary>
		public IMediaCardFileInfo FromFileInfo(FileInfo fi)
		{
			return new MediaCardFileInfo(fi);
		}

		public FileType Type
		{
			get
			{
				if (!_type.HasValue)
				{
					// Type always rereads the header here, replacing any header
					// ParameterFileHeader cached earlier; a valid header wins over the user
					// program probe.
					_parFileHeader = RawParameterFileHeader.Read(Path);
					if (_parFileHeader.Value.IsValid)
					{
						_type = FileType.ParameterFile;
					}
					else if (IsUserProgramFile(Path))
					{
						_type = FileType.UserProgramFile;
					}
					else
					{
						_type = FileType.None;
					}
				}

				// After the first call _type always has a value, so this only unwraps it.
				return _type.GetValueOrDefault();
			}
		}

		public string Path { get; private set; }

		public string Name { get; private set; }

		public long Size { get; private set; }

		public int FileNumber { get; private set; }

		public int Version { get; private set; }

		public bool IsParameterFile => Type == FileType.ParameterFile;

		/// <summary>
		/// All three must hold: a parameter file, file number 1, and the Bootable flag set in its
		/// header.
		/// </summary>
		public bool IsBootFile => IsParameterFile && FileNumber == 1 && ParameterFileHeader.Bootable;

		public ParameterFileType ParameterFileType
		{
			get
			{
				// This reads the header on first use and caches it, like ParameterFileHeader.
				if (ParameterFileHeader.IsValid)
				{
					// DriveMode values 1 to 4 map to the four kinds; any other value, or an
					// invalid header, falls through to None.
					switch (ParameterFileHeader.DriveMode)
					{
						case 1:
							return ParameterFileType.Application;

						case 2:
							return ParameterFileType.AnyDevice;

						case 3:
							return ParameterFileType.DeviceData;

						case 4:
							return ParameterFileType.TypedDevice;
					}
				}

				return ParameterFileType.None;
			}
		}

		public RawParameterFileHeader ParameterFileHeader
		{
			get
			{
				if (!_parFileHeader.HasValue)
				{
					_parFileHeader = RawParameterFileHeader.Read(Path);
				}

				// The header is cached even when it is not valid, so later calls do not reopen the
				// file.
				return _parFileHeader.Value;
			}
		}

		public IDeviceConfiguration DeviceConfiguration
		{
			get
			{
				// Only a non-null configuration is cached, so a failed lookup is tried again on
				// every access.
				if (_configuration != null)
				{
					return _configuration;
				}

				// LookupDbClassifierAndModel returns null for an invalid header, and this property
				// then returns null.
				var lookup = LookupDbClassifierAndModel();
				if (lookup == null)
				{
					return null;
				}

				_configuration = ParameterFileHeader.GetDeviceConfiguration(lookup.Item1, lookup.Item2);
				return _configuration;
			}
		}

		public IClassifier GetClassifier()
		{
			var cfg = DeviceConfiguration;
			if (cfg == null)
			{
				return null;
			}

			return cfg.Classifier;
		}

		public bool IsForSupportedDevice
		{
			get
			{
				if (_isSupported.HasValue)
				{
					return _isSupported.Value;
				}

				var c = GetClassifier();
				// Caches false both when no classifier was found and when the OEM check rejects
				// it.
				_isSupported = c != null && DeviceManager.IsClassifierSupportedByOEM(c);
				return _isSupported.Value;
			}
		}

		public IParameterFile ReadParameterFile(bool fixup)
		{
			try
			{
				var file = new RawParameterFile(Path).ConvertToParameterFile();
				if (fixup)
				{
					var cfg = DeviceConfiguration;
					if (cfg != null && cfg.Model != null)
					{
						file.Classifier = cfg.Classifier;
						file.Model = cfg.Model;
					}

					if (file.ParameterValuesAreRaw)
					{
						// Create a basic zero-config device that we can use to fixup RAW values.
						Log.Debug("Creating temporary device to fixup raw parameter values for drive.");
						// The parsed file itself serves as the configuration for the temporary
						// device, which is disposed as soon as the raw values are fixed up.
						using (var device = DeviceManager.CreateBasicDevice((IDeviceConfiguration)file))
						{						
							if (device != null)
							{
								file.FixupRawValues(0, device);
							}
						}
					}
				}

				return file;
			}
			catch
			{
				// Any exception from parsing, lookup or fixup makes the result null.
				return null;
			}
		}

		public bool TestForUserProgram(string path)
		{
			return IsUserProgramFile(path);
		}

		public override string ToString()
		{
			return Path;
		}

		public int CompareTo(object other)
		{
			// Orders by ordinal path comparison against the other object's string form; any
			// instance sorts after null.
			return other == null
				       ? 1
				       : string.CompareOrdinal(Path, other.ToString());
		}

		/// <summary>
		/// Resolved from the IoC container on first use and kept for later calls.
		/// </summary>
		private IDeviceManager DeviceManager =>
			_deviceManager ?? (_deviceManager = IoC.GetInstance<IDeviceManager>());

		/// <summary>
		/// Returns null for an invalid header, otherwise a pair whose classifier may be null, in
		/// which case the model stays null. The model starts as the header's own model and is
		/// replaced by the first available model with the same voltage and equal full-scale, HD and
		/// ND rated currents, each parsed as an invariant-culture decimal; a header rated current
		/// of zero matches any value, so header ND "0" matches a candidate ND "12.5".
		/// </summary>
		private Tuple<IClassifier, IModel> LookupDbClassifierAndModel()
		{
			IModel model = null;
			if (!ParameterFileHeader.IsValid)
			{
				return null;
			}

			var deviceManager = DeviceManager;
			var classifier = deviceManager.GetSupportedDevice((int) ParameterFileHeader.DriveDerivative,
				(int) ParameterFileHeader.DriveFamily);
			if (classifier != null)
			{
				var models = deviceManager.GetAvailableModelsForDevice(classifier);
				model = ParameterFileHeader.GetModel();
				if (models != null)
				{
					foreach (var m in models)
					{
						decimal a, b;
						if (m.Voltage == ParameterFileHeader.ActualVoltage &&
						    decimal.TryParse(m.FullScaleCurrentKc, NumberStyles.Number, CultureInfo.InvariantCulture,
							    out a)
						    &&
						    decimal.TryParse(model.FullScaleCurrentKc, NumberStyles.Number, CultureInfo.InvariantCulture,
							    out b) && a == b)
						{
							// A rated current of zero matches any model
							var HDMatched =
								decimal.TryParse(model.HDDriveRatedCurrentA, NumberStyles.Number,
									CultureInfo.InvariantCulture, out a)
								&&
								decimal.TryParse(m.HDDriveRatedCurrentA, NumberStyles.Number, CultureInfo.InvariantCulture,
									out b) && (a == 0.0M || a == b);

							var NDMatched =
								decimal.TryParse(model.NDDriveRatedCurrentA, NumberStyles.Number,
									CultureInfo.InvariantCulture, out a)
								&&
								decimal.TryParse(m.NDDriveRatedCurrentA, NumberStyles.Number, CultureInfo.InvariantCulture,
									out b) && (a == 0.0M || a == b);

							if (HDMatched && NDMatched)
							{
								model = m;
								break;
							}
						}
					}
				}
			}

			return new Tuple<IClassifier, IModel>(classifier, model);
		}

		private static bool IsUserProgramFile(string path)
		{
			// Reads the 16-bit value at byte 6 as the position of a 32-bit identifier and returns
			// true if it equals either constant. A file shorter than 8 bytes, an offset beyond the
			// length plus 4, or any I/O error gives false.
			const int Gt8UserProgramId = 0xF33030;
			const int OlyUserProgramId = 0xF34030;

			try
			{
				var fi = new FileInfo(path);
				if (fi.Length >= 8)
				{
					using (var fs = fi.OpenRead())
					{
						var br = new EndianBinaryReader(fs);
						br.BaseStream.Seek(6, SeekOrigin.Current);
						var offset = br.ReadUInt16(); // offset to user program identifier

						if (offset > fi.Length + 4)
						{
							return false; // not a user file
						}

						br.BaseStream.Seek(offset, SeekOrigin.Begin);
						var upId = br.ReadUInt32();

						if (upId == Gt8UserProgramId || upId == OlyUserProgramId)
						{
							return true;
						}						
					}
				}
			}
			catch
			{
			}

			return false;
		}


		/// <summary>
		/// Lazily filled caches; null means not yet worked out.
		/// </summary>
		private FileType? _type;
		private RawParameterFileHeader? _parFileHeader;
		private IDeviceConfiguration _configuration;
		private IDeviceManager _deviceManager;
		private bool? _isSupported;
	}
}
