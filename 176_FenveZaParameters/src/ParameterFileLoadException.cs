/*
 * An exception for failed parameter file loads that carries either a message, optionally wrapping
 * an inner exception, or a ParameterFileStatus code.
 */
namespace FenveZa.Parameters
{
	public class ParameterFileLoadException : System.Exception
	{
		public ParameterFileLoadException (string message) : base (message)
		{
		}

		/// <summary>
		/// This constructor passes no message to the base class.
		/// </summary>
		public ParameterFileLoadException (ParameterFileStatus status)
		{
			Status = status;
		}

		public ParameterFileLoadException (string message, System.Exception innerException) : base (message, innerException)
		{
		}

		/// <summary>
		/// Status keeps its default value unless the status constructor is used.
		/// </summary>
		public ParameterFileStatus Status { get; private set; }

		public static ParameterFileLoadException RawFileTypeException {
			// Each read builds a new exception instance.
			get {
				return new ParameterFileLoadException ("Unrecognised raw parameter file type");
			}
		}
	}
}
