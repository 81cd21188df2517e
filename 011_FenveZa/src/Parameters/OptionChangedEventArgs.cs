using System;
using FenveZa.Devices;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Raised when the option in a slot of a parameter file changes; NewClassifier is null when
    /// the option was removed.
    /// </summary>
    public class OptionChangedEventArgs : EventArgs
    {
        public OptionChangedEventArgs(int slotNumber, IClassifier oldClassifier, IClassifier newClassifier)
        {
            SlotNumber = slotNumber;
            OldClassifier = oldClassifier;
            NewClassifier = newClassifier;
        }

        public int SlotNumber { get; }

        public IClassifier OldClassifier { get; }

        public IClassifier NewClassifier { get; }
    }
}
