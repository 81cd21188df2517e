using System;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Base for user responses. TimeStamp keeps its default until it is set internally.
	/// </summary>
	public abstract class ECMPUserResponse
	{
		/// <summary>
		/// The time the response's Request was completed
		/// </summary>
		public DateTime TimeStamp { get; internal set; }
	}
}
