/*
 * Finds removable FAT32 drives that may be SD media cards and reports when drives come and go.
 * GetMediaCards checks every drive and wraps each one that passes in an SdMediaCard; with the
 * Valid search flag it also requires the control file at MCDF\000. StartMonitor and StopMonitor
 * create and tear down a shell watcher on the desktop folder, whose drive added and removed events
 * raise MediaCardsChanged with no card details, so listeners must call GetMediaCards again.
 * Dispose stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.Services.MediaCard;
using Microsoft.WindowsAPICodePack.Shell;
using NLog;

namespace FenveZa.Services.MediaCardSupport
{
	[Export(typeof(IMediaCardManager))]
	public class MediaCardManager : IMediaCardManager, IDisposable
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();
		private ShellObjectWatcher _shellWatcher;

		private List<SdMediaCard> _sdCards = new List<SdMediaCard>();

		public MediaCardManager()
		{
		}

		public void StartMonitor()
		{
			StartDriveWatcher();
		}

		public void StopMonitor()
		{
			StopDriveWatcher();
		}

		/// <summary>
		/// A drive whose properties throw is logged and skipped, so one failing drive does not stop
		/// the scan; the format test is an exact match against "FAT32".
		/// </summary>
		public List<IMediaCard> GetMediaCards(MediaCardLocations where = MediaCardLocations.Local,
			MediaCardType type = MediaCardType.SD, MediaCardSearchFlags searchFlags = MediaCardSearchFlags.Present)
		{
			var cards = new List<IMediaCard>();
			var drives = DriveInfo.GetDrives();
			// Valid is tested with a bit mask, so it can be combined with other search flags.
			bool validOnly = (searchFlags & MediaCardSearchFlags.Valid) != 0;

			foreach (var drive in drives)
			{
				try
				{
					Log.Info("Checking drive {0}", drive.Name);
					// Quick check to make sure the drive can be inspected
					if (drive.DriveType != DriveType.Removable || !drive.IsReady || drive.DriveFormat != "FAT32")
					{
						Log.Debug("Drive {0} does not meet criteria for being an SD card (removable, ready & FAT32)",
							drive.Name);
						continue;
					}

					if (validOnly && !IsValidLayout(drive.RootDirectory.Name))
					{
						Log.Debug("Drive {0} does not have valid layout", drive.Name);
						// Valid filter enabled and layout isn't valid
						continue;
					}

					// Potentially a valid SD card - add to list
					Log.Debug("Drive {0} added as potentially valid media card", drive.Name);
					cards.Add(new SdMediaCard(drive));
				}
				catch (Exception ex)
				{
					Log.Error(ex, "Error getting properties for drive {0}", drive.Name);
				}
			}

			return cards;
		}

		/// <summary>
		/// Return true if there are any SD cards in the required state
		/// </summary>
		public bool AnyAvailable(MediaCardLocations where = MediaCardLocations.Local,
			MediaCardType type = MediaCardType.SD, MediaCardSearchFlags searchFlags = MediaCardSearchFlags.Present)
		{
			// Builds the full list, including any SdMediaCard objects, just to count it.
			var cards = GetMediaCards(where, type, searchFlags);
			return cards.Count > 0;
		}

		public bool PrepareMediaCard(IMediaCard mc)
		{
			return false;
		}

		public event EventHandler<MediaCardsChangedEventArgs> MediaCardsChanged;

		private void StartDriveWatcher()
		{
			// The watcher is created once and its handlers attached only then; a repeated
			// StartMonitor only calls Start again, so handlers are never doubled.
			if (_shellWatcher == null)
			{
				Log.Info("Starting ShellObjectWatcher");
				_shellWatcher = new ShellObjectWatcher(ShellObject.FromParsingName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)), false);
				_shellWatcher.DriveAdded += OnShellDriveAdded;
				_shellWatcher.DriveRemoved += OnShellDriveRemoved;
			}

			_shellWatcher.Start();
		}

		private void StopDriveWatcher()
		{
			if (_shellWatcher != null)
			{
				Log.Info("Stopping ShellObjectWatcher");
				// Handlers are removed and the watcher disposed and cleared, so a later
				// StartMonitor builds a new one; calling this twice does nothing the second time.
				_shellWatcher.Stop();

				_shellWatcher.DriveAdded -= OnShellDriveAdded;
				_shellWatcher.DriveRemoved -= OnShellDriveRemoved;
				_shellWatcher.Dispose();
				_shellWatcher = null;
			}
		}

		/// <summary>
		/// The path is a drive root such as "E:\", so this checks for "E:\MCDF\000".
		/// </summary>
		internal static bool IsValidLayout(string path)
		{
			return File.Exists(Path.Combine(path, "MCDF\\000"));
		}

		private void OnShellDriveAdded(object sender, ShellObjectChangedEventArgs e)
		{
			Log.Info("Drive addition detected: {0}", e.Path);
			// The arguments carry no drive details, and the null-conditional call means no
			// subscribers is fine.
			MediaCardsChanged?.Invoke(this, new MediaCardsChangedEventArgs(null, null));
		}

		private void OnShellDriveRemoved(object sender, ShellObjectChangedEventArgs e)
		{
			Log.Info("Drive removal detected: {0}", e.Path);
			MediaCardsChanged?.Invoke(this, new MediaCardsChangedEventArgs(null, null));
		}

		public void Dispose()
		{
			StopDriveWatcher();
		}
	}
}
