/*
 * Event data carried by IDrive.SlotChanged: slot number plus the options before and after, fixed
 * at construction.
 */
using System;
using FenveZa.Services.Devices;

namespace FenveZa.Devices
{
   public class SlotChangedEventArgs : EventArgs
   {
      public SlotChangedEventArgs(int slotNumber, IOption oldOption, IOption newOption)
      {
         SlotNumber = slotNumber;
         OldOption = oldOption;
         NewOption = newOption;
      }

      public int SlotNumber {get;}

      public IOption OldOption {get;}

      public IOption NewOption {get;}
   }
}
