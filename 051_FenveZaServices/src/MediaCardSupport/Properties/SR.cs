namespace FenveZa.Services.MediaCardSupport.Properties
{
	/// <summary>Strings of the media card support.</summary>
	internal static class SR
	{
		/// <summary>Free space of a card: {0} free, {1} total.</summary>
		internal static string FreeSpaceFormat => "{0} free of {1}";
	}
}
