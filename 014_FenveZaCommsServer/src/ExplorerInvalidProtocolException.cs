using System;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Exception when invalid protocol parameter given to explorer because we can't
	/// discover.
	/// </summary>
	[Serializable()]
	public class ExplorerInvalidProtocolException : Exception 
	{
		/// <summary>
		/// Standard .NET constructor without arguements
		/// </summary>
		public ExplorerInvalidProtocolException() : base()
		{	
		}

		/// <summary>
		/// Standard .NET constructor with message
		/// </summary>
		/// <param name="message">message for the error</param>
		public ExplorerInvalidProtocolException(string message) : base(message)
		{
		}

		/// <summary>
		/// Standard .NET constructor with message and inner exception
		/// </summary>
		/// <param name="message">message for the error</param>
		/// <param name="innerException">an inner exception</param>
		public ExplorerInvalidProtocolException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Standard .NET constructor for doing a deserial(e)ization
		/// </summary>
		/// <param name="info">info</param>
		/// <param name="context">context</param>
		protected ExplorerInvalidProtocolException(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

	}


}
