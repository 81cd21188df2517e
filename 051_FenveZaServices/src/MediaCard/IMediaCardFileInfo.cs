using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;

namespace FenveZa.Services.MediaCard
{
	/// <summary>One file found on a media card.</summary>
	public interface IMediaCardFileInfo
	{
		FileType Type { get; }

		string Path { get; }

		string Name { get; }

		int FileNumber { get; }

		bool IsParameterFile { get; }

		RawParameterFileHeader ParameterFileHeader { get; }

		IDeviceConfiguration DeviceConfiguration { get; }

		bool IsForSupportedDevice { get; }

		IClassifier GetClassifier();

		IParameterFile ReadParameterFile(bool fixup);
	}
}
