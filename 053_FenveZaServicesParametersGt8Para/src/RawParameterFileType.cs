/*
 * Raw parameter file kinds numbered one to three, with zero meaning unknown.
 */
namespace FenveZa.Services.Parameters.Gt8ParameterFile {
	public enum RawParameterFileType {
		Unknown = 0,
		Normal = 0x01,
		DifferenceFromDefault = 0x02,
		Macro = 0x03,
	}
}
