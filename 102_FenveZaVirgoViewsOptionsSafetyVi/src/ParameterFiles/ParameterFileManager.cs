namespace FenveZa.Virgo.Views.Options.SafetyViews.ParameterFiles
{
	using System;
	using System.IO;
	using FenveZa.Virgo.Views.Options.SafetyViews.State;
	using NLog;

	/// <summary>
	/// Provides access to the encrypted parameter files created when the safety software is actioned.
	/// </summary>
	internal class ParameterFileManager
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private const string BaseFilename = "Parameters";
		private const string FileExtension = ".erpf";

		private readonly SlotFolderManager _slotFolderManager;

		public ParameterFileManager(SlotFolderManager slotFolderManager)
		{
			_slotFolderManager = slotFolderManager;
		}

		/// <summary>
		/// The file name is built by the slot folder manager from the base name, extension and
		/// sign-off start time.
		/// </summary>
		public FileInfo GenerateNewFileInfo(DateTime signoffStartTime)
		{
			return _slotFolderManager.GenerateNewFileInfo(BaseFilename, FileExtension, signoffStartTime);
		}

		/// <summary>
		/// Get a FileInfo populated with available data.
		/// </summary>
		/// <returns>A FileInfo representing the file.</returns>
		public FileInfo EncryptedParameterFileInfo
		{
			get
			{
				string completeFilename = BaseFilename + FileExtension;
				return _slotFolderManager.GetFileInfo(completeFilename);
			}
		}
	}
}
