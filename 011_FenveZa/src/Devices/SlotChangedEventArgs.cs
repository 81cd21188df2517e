using System;

namespace FenveZa.Devices
{
	/// <summary>
	/// Class to carry arguments for the slot changed event.
	/// </summary>
	public class SlotChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the slot number and the options before and after the change, stored as passed,
		/// with no checks.
		/// </summary>
		public SlotChangedEventArgs(int slotNumber, IOption oldOption, IOption newOption)
		{
			SlotNumber = slotNumber;
			OldOption = oldOption;
			NewOption = newOption;
		}

		public int SlotNumber { get; }
		public IOption OldOption { get; }
		public IOption NewOption { get; }

	}
}
