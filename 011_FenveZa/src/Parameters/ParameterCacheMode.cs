namespace FenveZa.Parameters
{
	/// <summary>
	/// Specifies the strategy used by a particular ParameterList object for
	/// caching parameter values.
	/// </summary>
	/// <remarks>
	/// Only RefreshManually is implemented at this time. The calling client
	/// must call the RefreshCacheIfRequired method to update ICachedParameter
	/// values.
	/// </remarks>
	public enum ParameterCacheMode
	{
		/// <summary>
		/// Do not cache values. Get and Set operations occur directly on the
		/// underlying device.
		/// </summary>
		NoCache = 0,

		/// <summary>
		/// Cached values will be refreshed manually rather than being
		/// subscribed to device events. After using indexers to establish
		/// which cached values need refreshing, call
		/// RefreshCacheIfRequired to update all dirty ICachedParameters.
		/// </summary>
		RefreshManually,

		/// <summary>
		/// Writes are held in the cache and reach the device only when
		/// committed; reads give the held value while one is waiting.
		/// </summary>
		Deferred,

		/// <summary>
		/// The value is read once and kept until refreshed; writes go to the
		/// device and update the kept value.
		/// </summary>
		Value
	}
}
