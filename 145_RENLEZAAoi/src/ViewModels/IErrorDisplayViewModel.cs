/*
 * Shows errors for one error service key or a set of them. Initialize takes a single key or a set,
 * with an optional title and error level, and the view model exposes a read-only error list, a
 * has-errors flag and a foreground brush.
 */
namespace RENLEZA.Aoi.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Windows.Media;
	using RENLEZA.Aoi.Enums;
	using RENLEZA.Aoi.Models;

	public interface IErrorDisplayViewModel
	{
		string Title { get; }

		ErrorLevel ErrorLevel { get; }

		Brush ForegroundColor { get; }

		ReadOnlyObservableCollection<IErrorMessageModel> Errors { get; }

		bool HasErrors { get; }

		void Initialize(ErrorServiceKey key, string title = null, ErrorLevel errorLevel = ErrorLevel.None);
		void Initialize(HashSet<ErrorServiceKey> keys, string title = null, ErrorLevel errorLevel = ErrorLevel.None);

		event PropertyChangedEventHandler PropertyChanged;
	}
}
