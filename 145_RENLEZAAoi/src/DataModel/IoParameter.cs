/*
 * Wraps one I/O terminal's parameter for display, keeping the parameter, its direction, the source
 * data and two lookup delegates. The constructor derives a name prefix from the slot location and
 * copies common name and terminal from the data. Empty strings stand in when no data is given.
 * NameFull joins prefix, common name and an optional pointed-at caption, and setting the caption
 * notifies NameFull too. Three kinds of sameness exist: default equality over the delegates, data,
 * parameter and direction; LocationComparer over slot and terminal; NameFullComparer over the
 * display name. CompareTo orders by slot, then terminal.
 */
using System;
using System.Collections.Generic;
using FenveZa.Parameters;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class IoParameter : BindableBase, IEquatable<IoParameter>, IComparable<IoParameter>
    {
        #region Nested types

        /// <summary>
        /// Treats two entries as equal when their display names match exactly; the type check keeps
        /// instances of differing runtime types apart.
        /// </summary>
        private sealed class NameFullEqualityComparer : IEqualityComparer<IoParameter>
        {
            public bool Equals(IoParameter? x, IoParameter? y)
            {
                if (ReferenceEquals(x, y)) { return true; }
                if (ReferenceEquals(x, null)) { return false; }
                if (ReferenceEquals(y, null)) { return false; }
                // A null name is never equal to anything, even another null name, unless both
                // arguments are the same instance.
                if (x.NameFull is null) { return false; }
                if (y.NameFull is null) { return false; }
                if (x.GetType() != y.GetType()) { return false; }

                // Ordinal string equality, so case differences make names unequal; GetHashCode
                // hashes the same string, keeping the two consistent.
                return Equals(x.NameFull, y.NameFull);
            }

            public int GetHashCode(IoParameter obj)
                => obj.NameFull is null ? 0 : obj.NameFull.GetHashCode();
        }

        /// <summary>
        /// Treats two entries as equal when they sit in the same slot on the same terminal,
        /// regardless of data, parameter or caption.
        /// </summary>
        private sealed class LocationEqualityComparer : IEqualityComparer<IoParameter>
        {
            public bool Equals(IoParameter? x, IoParameter? y)
            {
                if (ReferenceEquals(x, y)) { return true; }
                if (ReferenceEquals(x, null)) { return false; }
                if (ReferenceEquals(y, null)) { return false; }
                if (x.GetType() != y.GetType()) { return false; }

                return x._location == y._location && x._terminal == y._terminal;
            }

            public int GetHashCode(IoParameter obj)
                => ((int)obj._location * 397) ^ obj._terminal.GetHashCode();
        }

        #endregion

        #region Fields

        private readonly Enums.Slot _location;
        private readonly string     _namePrefix;
        private readonly string     _commonName;
        private readonly string?    _terminal;

        #endregion

        public IoParameter(
            Func<string, IParameter?> findParameterByNameFunc,
            Func<int, int, IParameter?> findParameterByIdentifierFunc,
            IoParameterData? inputParameterData,
            IParameter? parameter,
            IoDirection ioDirection,
            Enums.Slot location)
        {
            // None maps to the not-used text, Drive to the drive text, and any other slot to the
            // slot text plus its numeric value, so a slot whose value is 3 gets the slot text
            // followed by "3".
            string ParseLocation(Enums.Slot slot)
            {
                switch (slot)
                {
                    case Enums.Slot.None:
                        return Properties.Resources.AoiViewNotUsed;

                    case Enums.Slot.Drive:
                        return Properties.Resources.AoiViewDrive;

                    default:
                        return $"{Properties.Resources.AoiViewSlot}{slot:D}";
                }
            }

            FindParameterByNameFunc = findParameterByNameFunc;
            FindParameterByIdentifierFunc = findParameterByIdentifierFunc;
            InputParameterData = inputParameterData;
            Parameter = parameter;
            IoDirection = ioDirection;
            _location = location;
            _namePrefix = ParseLocation(location);
            // Missing data or a null name gives an empty common name, so NameFull is then the
            // prefix plus a trailing space.
            _commonName = inputParameterData?.CommonName ?? "";
            _terminal = inputParameterData?.Terminal ?? "";
        }
        public Func<string, IParameter?> FindParameterByNameFunc { get; }
        public Func<int, int, IParameter?> FindParameterByIdentifierFunc { get; }
        public IoParameterData? InputParameterData { get; }
        
        /// <summary>
        /// With prefix "Slot3", common name "DI1" and caption "P10" this returns "Slot3 DI1 --&gt;
        /// P10"; a blank or whitespace-only caption drops the arrow part.
        /// </summary>
        public string NameFull
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(NamePointedAtParameterCaption))
                {
                    return _namePrefix + " " + _commonName + " --> " + NamePointedAtParameterCaption;
                }

                return _namePrefix + " " + _commonName;
            }
        }

        public IParameter? Parameter { get; }
        public IoDirection IoDirection { get; }
        private string? _namePointedAtParameterCaption;
        public string? NamePointedAtParameterCaption
        {
            get => _namePointedAtParameterCaption;
            // NameFull is derived from this caption, so its change is raised here as well; this
            // happens on every set, even when the value is unchanged.
            set
            {
                SetProperty(ref _namePointedAtParameterCaption, value);
                RaisePropertyChanged(nameof(NameFull));
            }
        }

        public static IEqualityComparer<IoParameter> LocationComparer { get; }
            = new LocationEqualityComparer();

        public static IEqualityComparer<IoParameter> NameFullComparer { get; }
            = new NameFullEqualityComparer();

        /// <summary>
        /// Sorts first by the slot enum's numeric order, then by terminal text with case ignored,
        /// so "do1" and "DO1" in one slot compare equal.
        /// </summary>
        public int CompareTo(IoParameter other)
        {
            var locationCompareTo = _location.CompareTo(other._location);
            if (locationCompareTo != 0) { return locationCompareTo; }

            return string.Compare(_terminal, other._terminal, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Equals(IoParameter? other)
        {
            if (other is null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }

            // Delegates compare equal when they share target and method. Location, terminal,
            // common name and caption take no part, so use LocationComparer or NameFullComparer
            // for those views of sameness.
            return Equals(FindParameterByNameFunc, other.FindParameterByNameFunc) &&
                   Equals(FindParameterByIdentifierFunc, other.FindParameterByIdentifierFunc) &&
                   Equals(InputParameterData, other.InputParameterData) &&
                   Equals(Parameter, other.Parameter) &&
                   IoDirection == other.IoDirection;
        }

        /// <summary>
        /// Requires the exact runtime type before delegating to the typed Equals.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            if (obj.GetType() != GetType()) { return false; }

            return Equals((IoParameter)obj);
        }

        /// <summary>
        /// Hashes the same members the typed Equals compares, so equal objects share a hash;
        /// unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = FindParameterByNameFunc != null ? FindParameterByNameFunc.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (FindParameterByIdentifierFunc != null ? FindParameterByIdentifierFunc.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (InputParameterData != null ? InputParameterData.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Parameter != null ? Parameter.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)IoDirection;
                return hashCode;
            }
        }
    }
}
