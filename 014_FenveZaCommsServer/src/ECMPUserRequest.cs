namespace FenveZa.CommsServer
{
	/// <summary>
	/// Base for user requests. Tag defaults to null and OverridingTimeout to 0.
	/// </summary>
	public abstract class ECMPUserRequest
	{
		/// <summary>
		/// Set/Get object  tag that gets passed to the response message.
		/// Can be useful for use with multi-threading where you want to associate messages 
		/// with unique objects that were created after initialization of the thread.
		/// </summary>
		public object Tag { get; set; }

	    /// <summary>
        /// If greater than zero use this timeout instead of the global timeout.
        /// </summary>
        public int OverridingTimeout { get; set; }
	}
}
