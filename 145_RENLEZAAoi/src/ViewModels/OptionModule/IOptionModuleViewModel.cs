/*
 * One option module slot in the view. It exposes the connect slot and its number, the candidate
 * module classifiers and a settable selected device, plus display state such as title, image,
 * background, enabled and visible.
 */
namespace RENLEZA.Aoi.ViewModels.OptionModule
{
	using System.Collections.Generic;
	using FenveZa.Connect.Extensions;
	using FenveZa.Devices;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	public interface IOptionModuleViewModel
	{
		IConnectDeviceSlot CurrentSlot { get; }

		int CurrentSlotNumber { get; }

		IList<IClassifier> AvailableOptionModules { get; }

		bool IsEnabled { get; }

		Brush Background { get; }

		BitmapImage ImageModule { get; }

		bool IsVisible { get; }

		IClassifier SelectedDevice { get; set; }

		string Title { get; }
	}
}
