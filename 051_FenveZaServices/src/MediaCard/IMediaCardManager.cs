using System;
using System.Collections.Generic;

namespace FenveZa.Services.MediaCard
{
	/// <summary>Finds the media cards in the card readers and reports when cards come and go.</summary>
	public interface IMediaCardManager
	{
		void StartMonitor();

		void StopMonitor();

		List<IMediaCard> GetMediaCards(MediaCardLocations where = MediaCardLocations.Local,
			MediaCardType type = MediaCardType.SD, MediaCardSearchFlags searchFlags = MediaCardSearchFlags.Present);

		bool AnyAvailable(MediaCardLocations where = MediaCardLocations.Local,
			MediaCardType type = MediaCardType.SD, MediaCardSearchFlags searchFlags = MediaCardSearchFlags.Present);

		event EventHandler<MediaCardsChangedEventArgs> MediaCardsChanged;
	}

	/// <summary>Cards added and removed; the manager passes null for both and listeners list the cards again.</summary>
	public class MediaCardsChangedEventArgs : EventArgs
	{
		public MediaCardsChangedEventArgs(IList<IMediaCard> added, IList<IMediaCard> removed)
		{
			Added = added;
			Removed = removed;
		}

		public IList<IMediaCard> Added { get; private set; }

		public IList<IMediaCard> Removed { get; private set; }
	}
}
