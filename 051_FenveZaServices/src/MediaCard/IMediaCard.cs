using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;

namespace FenveZa.Services.MediaCard
{
	/// <summary>A media card: its state, its numbered files, and reading/writing/deleting them.</summary>
	public interface IMediaCard
	{
		MediaCardType Type { get; }

		MediaCardLocations Location { get; }

		MediaCardState State { get; }

		bool IsValid { get; }

		string DisplayName { get; }

		string Path { get; }

		string FreeSpaceText { get; }

		bool ReadOnly { get; set; }

		bool SuppressWarnings { get; set; }

		bool Bootable { get; set; }

		MediaCardPrepareResult Prepare(PrepareFlags flags);

		ObservableCollection<IMediaCardFileInfo> Files { get; }

		void RefreshFiles();

		IEnumerable<IMediaCardFileInfo> GetFiles(FileType types);

		bool FileExists(int number);

		IParameterFile ReadParameterFile(int number);

		bool WriteParameterFile(int n, IParameterFile parFile, bool macroFile, bool includeOptions);

		bool WriteParameterFile(int n, RawParameterFile file);

		bool DeleteFile(IMediaCardFileInfo fi);

		bool WriteUserProgramFile(int n, string userfile, bool overwrite);
	}
}
