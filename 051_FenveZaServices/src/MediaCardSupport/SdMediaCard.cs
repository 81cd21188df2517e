using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.IO;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Services.MediaCard;
using NLog;

namespace FenveZa.Services.MediaCardSupport
{
	/// <summary>
	/// One removable FAT32 drive treated as a media card. Numbered files live in MCDF, and MCDF\000
	/// is the control file.
	/// </summary>
	public class SdMediaCard : IMediaCard
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		public const int UniMFileGeneration = 0x5;
		readonly DriveInfo _driveInfo;
		bool _suppressWarnings;
		bool _readOnly;
		bool _suppressControlFileUpdate;
		ObservableCollection<IMediaCardFileInfo> _files;

		public SdMediaCard(DriveInfo drive)
		{
			Type = MediaCardType.SD;
			Location = MediaCardLocations.Local;
			_driveInfo = drive;
			if (_driveInfo.IsReady)
			{
				Path = _driveInfo.RootDirectory.Name;
			}

			// Set even when the drive is not ready, because UpdateState needs it straight away.
			MCDFPath = System.IO.Path.Combine(drive.RootDirectory.Name, "MCDF");
			State = UpdateState(drive);
		}

		#region IMediaCard implementation
		public MediaCardType Type { get; private set; }

		public MediaCardLocations Location { get; private set; }

		public MediaCardState State { get; private set; }

		public bool IsValid { get; private set; }

		public string DisplayName => ToString();

		public int LayoutVersion { get; private set; }

		public string VolumeLabel
		{
			get { return !_driveInfo.IsReady ? string.Empty : _driveInfo.VolumeLabel; }
		}

		public string Path { get; private set; }

		public string MCDFPath { get; private set; }

		public long Size
		{
			get { return !_driveInfo.IsReady ? 0 : _driveInfo.TotalSize; }
		}

		public long FreeSpace
		{
			get { return !_driveInfo.IsReady ? 0 : _driveInfo.AvailableFreeSpace; }
		}

		public string FreeSpaceText
		{
			get { return string.Format(Properties.SR.FreeSpaceFormat,
				ByteSizeFormatter.Format(FreeSpace),
				ByteSizeFormatter.Format(Size)); }
		}

		public bool ReadOnly
		{
			get { return _readOnly; }

			set
			{
				// Both setters rewrite the control file on every real change unless
				// ReadControlFile is running.
				if (value != _readOnly && !HardwareReadOnly)
				{
					// Set class property only - we do not have hardware property support yet
					_readOnly = value;
					WriteControlFile();
				}
			}
		}

		public bool HardwareReadOnly
		{
			get { return false; }
		}

		public bool SuppressWarnings
		{
			get { return _suppressWarnings; }

			set
			{
				if (value != _suppressWarnings && !HardwareReadOnly)
				{
					_suppressWarnings = value;
					WriteControlFile();
				}
			}
		}

		public bool Bootable { get; set; }

		public MediaCardPrepareResult Prepare(PrepareFlags flags)
		{
			// Currently ignoring soft prepare
			return PrepareStructure();
		}

		/// <summary>
		/// Return a list of the files in the MCDF directory
		/// </summary>
		public ObservableCollection<IMediaCardFileInfo> Files
		{
			get
			{
				if (_files == null)
				{
					RefreshFiles();
				}

				return _files;
			}
		}

		public void RefreshFiles()
		{
			if (_files == null)
			{
				_files = new ObservableCollection<IMediaCardFileInfo>();
			}

			// The collection instance is kept and only cleared, so existing bindings still see
			// refreshed contents.
			_files.Clear();

			State = UpdateState(_driveInfo);

			if (!_driveInfo.IsReady || State != MediaCardState.Valid)
			{
				return;
			}

			// Filenames in the MCDF should be numbered
			string[] files;
			try
			{
				files = Directory.GetFiles(MCDFPath, "???");
			}
			catch (Exception)
			{
				Log.Error("Cannot find MCDF directory on SD card, aborting refresh");
				return;
			}

			// Sort files into numeric order - Directory.GetFiles does not guarantee any ordering
			var sortedFiles = files.ToList();
			// Ordinal sort puts the three-digit names in numeric order, so file 001 is seen first.
			sortedFiles.Sort();
			Bootable = false;
			foreach (var f in sortedFiles)
			{
				var fi = new FileInfo(f);
				int fn;

				// 000 is the control file, never a data file.
				if (fi.Name == "000")
				{
					continue;
				}

				// Because "???" can also match shorter names, only exactly three characters that
				// parse as an integer are kept.
				if (fi.Name.Length != 3 || !int.TryParse(fi.Name, out fn))
				{
					continue;
				}

				var mfi = new MediaCardFileInfo(new FileInfo(f));
				if (mfi.FileNumber == 1)
				{
					Bootable = mfi.IsBootFile;
				}

				_files.Add(mfi);
			}
		}

		public bool MonitorFiles { get; set; }

		public IEnumerable<IMediaCardFileInfo> GetFiles(FileType types)
		{
			var fileList = new List<MediaCardFileInfo>();
			if (!_driveInfo.IsReady || State != MediaCardState.Valid)
			{
				return fileList;
			}

			Bootable = false;

			// Filenames in the MCDF should be numbered - get numeric files first
			if (types.HasFlag(FileType.ParameterFile))
			{
				// ScopeData files are added below when that flag is also set.
				var files = Directory.GetFiles(MCDFPath, "???");
				foreach (var f in files)
				{
					var fi = new FileInfo(f);
					int fn;

					if (fi.Name == "000")
					{
						continue;
					}

					if (fi.Name.Length != 3 || !int.TryParse(fi.Name, out fn))
					{
						continue;
					}

					var mfi = new MediaCardFileInfo(new FileInfo(f));
					if (mfi.FileNumber == 1)
					{
						Bootable = mfi.IsBootFile;
					}

					fileList.Add(mfi);
				}
			}

			if (types.HasFlag(FileType.ScopeData))
			{
				// Now scope data
				var scopePath = System.IO.Path.Combine(MCDFPath, "SCOPE");
				var scopedFiles = Directory.GetFiles(scopePath, "???");

				foreach (var f in scopedFiles)
				{
					fileList.Add(new MediaCardFileInfo(new FileInfo(f)));
				}
			}

			return fileList;
		}

		/// <summary>
		/// Just return whether or not a file exists, don't cache anything
		/// </summary>
		public bool FileExists(int number)
		{
			return File.Exists(System.IO.Path.Combine(MCDFPath, number.ToString("D3")));
		}

		/// <summary>
		/// Read the parameter file using the ParFile class already defined
		/// </summary>
		public IParameterFile ReadParameterFile(int number)
		{
			// Valid file numbers are 1 to 999, giving the names 001 to 999. Number 0 would be the
			// control file.
			if (IsValid && number >= 1 && number <= 999)
			{
				var fn = System.IO.Path.Combine(MCDFPath, number.ToString("D3"));
				if (File.Exists(fn))
				{
					try
					{
						return new RawParameterFile(fn).ConvertToParameterFile();
					}
					catch
					{
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Write a parameter file using the ParFile class already defined
		/// </summary>
		public bool WriteParameterFile(int n, IParameterFile parFile, bool macroFile, bool includeOptions)
		{
			if (IsValid && n >= 1 && n <= 999 && parFile != null)
			{
				RawParameterFile dataFile;
				if (includeOptions)
				{
					dataFile = RawParameterFile.CreateFromParameterFileWithOptions(parFile,
						macroFile ? RawParameterFileType.Macro : RawParameterFileType.Normal,
						ParameterFilter.None);
				}
				else
				{
					dataFile = RawParameterFile.CreateFromParameterFile(parFile,
						macroFile ? RawParameterFileType.Macro : RawParameterFileType.Normal
						, 0, ParameterFilter.None, -1);
				}

				return WriteParameterFile(n, dataFile);
			}

			return false;
		}

		/// <summary>
		/// Write a Raw parameter file 
		/// </summary>
		public bool WriteParameterFile(int n, RawParameterFile file)
		{
			// User programs go through WriteUserProgramFile.
			if (!IsValid || n < 1 || n > 999 || file == null)
			{
				return false;
			}

			try
			{
				// Passing true lets the write replace an existing file with the same number.
				file.Write(System.IO.Path.Combine(MCDFPath, n.ToString("D3")), true);
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Delete the file from the SD card
		/// </summary>
		public bool DeleteFile(IMediaCardFileInfo fi)
		{
			try
			{
				File.Delete(fi.Path);
				// If Files was never read, _files is null and there is nothing to remove.
				_files?.Remove(fi);

				if (Bootable && fi.FileNumber == 1)
				{
					Bootable = false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		// This just copies the file across from anywhere to the media card as is - unknown file type
		public bool WriteUserProgramFile(int n, string userfile, bool overwrite)
		{
			if (!IsValid || n < 1 || n > 999 || userfile == null)
			{
				return false;
			}

			try
			{
				File.Copy(userfile, System.IO.Path.Combine(MCDFPath, n.ToString("D3")), overwrite);
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Update state of the SD card depending upon the current situation
		/// </summary>
		private MediaCardState UpdateState(DriveInfo drive)
		{
			var lstate = MediaCardState.NotExist;
			// Non-removable or unready drives are always NotExist. A card is Valid only when it is
			// FAT32, has 000 and the generation byte matches.
			if (drive.IsReady && drive.DriveType == DriveType.Removable)
			{
				if (drive.DriveFormat != "FAT32")
				{
					lstate = MediaCardState.InvalidType;
				}
				else if (!File.Exists(System.IO.Path.Combine(MCDFPath, "000")) || !ReadControlFile())
				{
					lstate = MediaCardState.Invalid;
				}
				else
				{
					lstate = MediaCardState.Valid;
				}
			}

			IsValid = lstate == MediaCardState.Valid;
			return lstate; // Assume no SD card otherwise
		}

		private bool ReadControlFile()
		{
			// Stops the setters below from rewriting 000 while it is being read. The backing
			// fields are then set directly.
			_suppressControlFileUpdate = true;
			ReadOnly = false;
			SuppressWarnings = false;
			int mc = -1;

			var mcfControlFile = System.IO.Path.Combine(MCDFPath, "000");
			try
			{
				using (BinaryReader r = new BinaryReader(File.OpenRead(mcfControlFile)))
				{
					_readOnly = r.ReadByte() == 1;
					_suppressWarnings = r.ReadByte() == 1;
					mc = r.ReadByte();
				}
			}
			catch
			{
			}

			_suppressControlFileUpdate = false;


			// A missing, short or unreadable file leaves mc at -1, so the card counts as invalid.
			return (mc == UniMFileGeneration);
		}

		private bool WriteControlFile()
		{
			if (_suppressControlFileUpdate)
			{
				return true;
			}

			// The control file is 16 bytes: read-only flag, suppress-warnings flag, generation,
			// then zeros.
			var cf = new byte[16];

			cf[0] = (byte)(ReadOnly ? 1 : 0);
			cf[1] = (byte)(SuppressWarnings ? 1 : 0);
			cf[2] = UniMFileGeneration;
			// Remaining bytes are reserved

			try
			{
				// OpenWrite does not truncate, so any bytes beyond the first 16 of an existing
				// file remain.
				using (BinaryWriter w = new BinaryWriter(File.OpenWrite(System.IO.Path.Combine(MCDFPath, "000"))))
				{
					w.Write(cf);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Failed to create control file 000: ");
			}

			return false;
		}

		/// <summary>
		/// Prepare the layout of the SD card. May delete contents of files if they exist, but
		/// will not format the SD card
		/// </summary>
		private MediaCardPrepareResult PrepareStructure()
		{
			if (!_driveInfo.IsReady)
			{
				State = MediaCardState.NotExist;
				return MediaCardPrepareResult.Absent;
			}

			MediaCardPrepareResult softPrepare = MediaCardPrepareResult.Ok;
			// Rebuilt from the drive root in case the card was not ready when this object was
			// constructed.
			MCDFPath = System.IO.Path.Combine(_driveInfo.RootDirectory.Name, "MCDF");

			Log.Info("Preparing SD card folder " + this.MCDFPath);

			if (Directory.Exists(MCDFPath))
			{
				// Plan A - blow it away
				bool deleted = false;
				try
				{
					Log.Info("Deleting existing data." + this.MCDFPath);

					// Can be problems with this call returning before the all directories are actually deleted. Wait a little.
					Directory.Delete(MCDFPath, true);

					// Allow up to another 300 ms for the above to complete
					Thread.Sleep(300);
					deleted = true;
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "Failed to delete MCDF folder.");
				}

				if (!deleted)
				{
					// Plan B - Didn't work, delete just the numeric files
					softPrepare = MediaCardPrepareResult.PrepareIncomplete;

					DirectoryInfo dir = new DirectoryInfo(MCDFPath);
					var files = dir.EnumerateFiles("???");
					foreach (var file in files)
					{
						try
						{
							file.Delete();
						}
						catch (Exception deleteException)
						{
							Log.Warn(deleteException, "Failed to delete file {0}", file.FullName);
						}
					}
				}
			}

			// Recreate MCDF - continue anyway even if there was a problem above
			try
			{
				Directory.CreateDirectory(MCDFPath);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to create MCDF folder.");

				State = MediaCardState.Invalid;
				return MediaCardPrepareResult.Failed;
			}

			// Create any sub-folders required
			try
			{
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, "KEYPAD"));
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, "SCOPE"));
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, "BACKUP"));
				// Per file types
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, @"DATA\S1"));
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, @"DATA\S2"));
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, @"DATA\S3"));
				Directory.CreateDirectory(System.IO.Path.Combine(MCDFPath, @"DATA\S4"));
			}
			catch
			{
				Log.Warn("Failed to create KEYPAD/SCOPE folders.");
				// Continue on and try to create the default control file
				// everything else is optional
			}

			// With the setters unchanged, no write happens here. The explicit WriteControlFile
			// below is what creates 000.
			ReadOnly = false;
			SuppressWarnings = false;
			Bootable = false;

			if (WriteControlFile())
			{
				State = MediaCardState.Valid;
				IsValid = true;
				return softPrepare;
			}
			
			State = MediaCardState.Invalid;
			return MediaCardPrepareResult.Failed;
		}

		public override string ToString()
		{
			// Substring(0, 2) takes the drive letter and colon, for example "E:".
			return string.IsNullOrEmpty(VolumeLabel) ? 
				string.Format("({0})   {1}", _driveInfo.RootDirectory.Name.Substring(0, 2),
					ByteSizeFormatter.Format(Size)) :
				string.Format("{0} ({1})   {2}", VolumeLabel,
					_driveInfo.RootDirectory.Name.Substring(0, 2), ByteSizeFormatter.Format(Size));
		}
	}
}
