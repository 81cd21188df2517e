/*
 * Wraps a COM port as a selectable list item that raises a property change and the
 * UpdatedSelectedRtuItems event only when IsSelected actually changes.
 */
using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.CommsServer;

namespace FenveZa.Comms.UI.ViewModels
{
	public class RtuViewModel : ViewModelBase
	{
		public ComPortInformation OriginalComPort { get; private set; }

		private bool isSelected;

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				if (value != isSelected)
				{
					isSelected = value;
					RaisePropertyChanged("IsSelected");
					if (UpdatedSelectedRtuItems != null)
					{
						// Handlers get this item as sender and null event args, so they must not
						// read the args.
						UpdatedSelectedRtuItems(this, null);
					}
				}
			}
		}

		public RtuViewModel(ComPortInformation comPortInformation)
		{
			OriginalComPort = comPortInformation;
		}

		public event EventHandler UpdatedSelectedRtuItems;
	}
}
