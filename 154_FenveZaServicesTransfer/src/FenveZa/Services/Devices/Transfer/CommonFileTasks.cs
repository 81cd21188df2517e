/*
 * Recognises CT files by extension alone (.param, .parfile or .dat, in any letter case), finds
 * them in a folder, and lets the user pick a folder. The listing methods first call the folder
 * check, which scans the folder once, and then read the folder again to filter it. Both scans see
 * only files directly inside the folder, never subfolders.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

using System.Windows.Forms;

using FenveZa.Services.Transfer.Strings;

namespace FenveZa.Services.Devices.Transfer
{
	public class CommonFileTasks
	{

		public static bool ConfirmValidCTFileInFolder(string folderLocation)
		{
			bool returnBool = false;
			// A folder that does not exist gives false instead of an exception.
			if (Directory.Exists(folderLocation))
			{
				string[] allFiles = Directory.GetFiles(folderLocation);
				returnBool = allFiles.Any(IsValidCTFile);
			}
			return returnBool;
		}

		public static bool IsValidCTFile(string path)
		{
			if (File.Exists(path))
			{
				var validFileTypes = new[] { ".param", ".parfile", ".dat" };
				FileInfo fi = new FileInfo(path);
				// Extension includes the dot and is lowered first, so "Job.PARAM" matches while
				// "job.param.bak", whose extension is ".bak", does not.
				if (validFileTypes.Contains(fi.Extension.ToLowerInvariant()))
				{
					return true;
				}
				return false;
			}
			return false;
		}

		public static IEnumerable<string> GetValidCTFiles(string folderLocation)
		{
			var returnList = new List<string>();
			// An empty list, never null, comes back when the folder is missing or holds no CT
			// file.
			if (ConfirmValidCTFileInFolder(folderLocation))
			{
				var files = Directory.GetFiles(folderLocation);
				returnList.AddRange(files.Where(IsValidCTFile));
			}
			return returnList;
		}

		public static IEnumerable<string> GetValidCTFiles(string folderLocation, string extension)
		{
			var returnList = new List<string>();
			if (ConfirmValidCTFileInFolder(folderLocation))
			{
				var files = Directory.GetFiles(folderLocation);
				returnList.AddRange(files
					.Where(
								delegate(string file)
								{
									return IsValidCTFile(file);
								})
					.Select(
								delegate(string file)
								{
									return new { file = file, fi = new FileInfo(file) };
								})
					.Where(
								n =>
								{
									// The extension argument must carry its leading dot to match,
									// because FileInfo.Extension has one: ".dat" keeps data files,
									// while "dat" keeps nothing.
									return n.fi.Extension.ToLowerInvariant() == extension.ToLowerInvariant();
								})
					.Select(
								n =>
								{
									return n.file;
								}));
			}
			return returnList;
		}

		public static string GetUserSelectedFolder()
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
			{
				Description = SR.BackupTasks_FolderBroswerDescription,
				ShowNewFolderButton = true
			};
			// Cancelling, or any result other than OK, returns an empty string instead of a path.
			if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
			{
				return string.Empty;
			}
			return folderBrowserDialog.SelectedPath;
		}
	}
}
