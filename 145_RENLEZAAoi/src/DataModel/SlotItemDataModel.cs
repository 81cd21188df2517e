/*
 * Bindable, immutable description of one device slot: display name, short name, optional connected
 * slot object and slot number. Equality compares names with case ignored, the slot object by its
 * own Equals, and the number exactly. GetHashCode hashes the same members with the same
 * case-insensitive comparer, so equal items hash alike and the type works as a dictionary key or
 * in a set.
 */
using System;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class SlotItemDataModel : BindableBase, IEquatable<SlotItemDataModel>
    {
        /// <summary>
        /// The slot object may be null; two items with null slots can still be equal when the other
        /// members match.
        /// </summary>
        public SlotItemDataModel(string name, string shortName, IConnectDeviceSlot? slot, int slotNumber)
        {
            Name = name;
            ShortName = shortName;
            Slot = slot;
            SlotNumber = slotNumber;
        }

        public string Name { get; }
        public string ShortName { get; }
        public IConnectDeviceSlot? Slot { get; }
        public int SlotNumber { get; }

        public bool Equals(SlotItemDataModel? other)
        {
            if (other is null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            // "Slot 1" and "SLOT 1" count as the same name here, so items that differ only in
            // letter case are equal.
            return string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) &&
                   string.Equals(ShortName, other.ShortName, StringComparison.InvariantCultureIgnoreCase) &&
                   Equals(Slot, other.Slot) &&
                   SlotNumber == other.SlotNumber;
        }

        public override bool Equals(object? obj)
        {
            if (obj is null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            // Requires the exact runtime type before delegating to the typed Equals.
            if (obj.GetType() != GetType()) { return false; }
            return Equals((SlotItemDataModel)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The invariant-culture case-insensitive comparer matches the comparison in
                // Equals; an ordinal hash would break dictionary lookups for names differing only
                // in case.
                int hashCode = Name is not null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name) : 0;
                hashCode = (hashCode * 397) ^ (ShortName is not null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(ShortName) : 0);
                hashCode = (hashCode * 397) ^ (Slot is not null ? Slot.GetHashCode() : 0);
                // unchecked lets the multiply-by-397 steps wrap on overflow; the slot number is
                // mixed in last.
                hashCode = (hashCode * 397) ^ SlotNumber;
                return hashCode;
            }
        }
    }
}
