/*
 * Two byte orderings: little-endian is zero and big-endian is one.
 */
namespace FenveZa.Services.Parameters.Gt8ParameterFile {
	public enum ByteOrder {
		LittleEndian = 0,
		BigEndian = 1,
	}
}
