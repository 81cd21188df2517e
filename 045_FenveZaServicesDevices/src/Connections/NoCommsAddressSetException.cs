/*
 * Exception with the usual constructors: empty, message only, or message plus an inner exception.
 */
using System;

namespace FenveZa.Connection
{
	public class NoCommsAddressSetException : Exception
	{
		public NoCommsAddressSetException()
		{
		}

		public NoCommsAddressSetException(string message)
			: base(message)
		{
		}

		public NoCommsAddressSetException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
