/*
 * Provides change-notifying title and subtitle text, set up for a specific page through
 * Initialize.
 */
namespace RENLEZA.Aoi.Services.TabTitleService
{
	using System.ComponentModel;
	using RENLEZA.Aoi.Enums;

	public interface ITabTitleService : INotifyPropertyChanged
	{
		string Title { get; }

		string SubTitle { get; }

		void Initialize(PageOrder pageOrder);
	}
}
