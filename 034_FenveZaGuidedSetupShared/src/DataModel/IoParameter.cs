/*
 * Represents one I/O terminal together with the pointer parameter that routes it. It builds a
 * display name from the slot, the common name and the caption of the target parameter. It orders
 * by slot and then by terminal, and it defines equality over its lookups, data, parameter and
 * direction.
 */
using System;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    /// <summary>
    /// One I/O terminal of the drive or of a module, with the pointer parameter that routes it.
    /// </summary>
    public sealed class IoParameter : BindableBase, IIoParameter
    {
        private readonly string _namePrefix;
        private readonly string _commonName;
        private readonly string _terminal;
        private string _namePointedAtParameterCaption;

        public IoParameter(
            Func<string, IParameter> findParameterByNameFunc,
            Func<int, int, IParameter> findParameterByIdentifierFunc,
            IIoParameterData inputParameterData,
            IParameter parameter,
            IoDirection ioDirection,
            Slot location)
        {
            FindParameterByNameFunc = findParameterByNameFunc;
            FindParameterByIdentifierFunc = findParameterByIdentifierFunc;
            InputParameterData = inputParameterData;
            Parameter = parameter;
            IoDirection = ioDirection;
            Location = location;
            // None and Drive get fixed captions; a slot gets the slot caption followed by its
            // number.
            _namePrefix = location == Slot.None ? Properties.Resources.AoiViewNotUsed
                : location == Slot.Drive ? Properties.Resources.AoiViewDrive
                : $"{Properties.Resources.AoiViewSlot}{location:D}";
            // Missing data gives empty strings, so the name and the comparison never see null
            // here.
            _commonName = inputParameterData?.CommonName ?? "";
            _terminal = inputParameterData?.Terminal ?? "";
        }

        public Func<string, IParameter> FindParameterByNameFunc { get; }

        public Func<int, int, IParameter> FindParameterByIdentifierFunc { get; }

        public IIoParameterData InputParameterData { get; }

        /// <summary>
        /// The place and name, followed by the caption of the parameter it points at, if any.
        /// </summary>
        public string NameFull => string.IsNullOrWhiteSpace(NamePointedAtParameterCaption)
            ? _namePrefix + " " + _commonName
            : _namePrefix + " " + _commonName + " --> " + NamePointedAtParameterCaption;

        public IParameter Parameter { get; }

        public IoDirection IoDirection { get; }

        public Slot Location { get; }

        public string NamePointedAtParameterCaption
        {
            get => _namePointedAtParameterCaption;
            // NameFull depends on this caption, so a change also notifies NameFull.
            set => SetProperty(ref _namePointedAtParameterCaption, value, changedCallback: () => RaisePropertyChanged(nameof(NameFull)));
        }

        /// <summary>
        /// Orders by slot, then by terminal, ignoring case.
        /// </summary>
        public int CompareTo(IIoParameter other)
        {
            var locationCompareTo = Location.CompareTo(other.Location);
            return locationCompareTo != 0
                ? locationCompareTo
                : string.Compare(_terminal, (other as IoParameter)?._terminal ?? other.InputParameterData?.Terminal,
                    StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Location is not part of equality although CompareTo orders by it.
        /// </summary>
        public bool Equals(IIoParameter other)
        {
            if (other is null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }

            return Equals(FindParameterByNameFunc, other.FindParameterByNameFunc) &&
                   Equals(FindParameterByIdentifierFunc, other.FindParameterByIdentifierFunc) &&
                   Equals(InputParameterData, other.InputParameterData) &&
                   Equals(Parameter, other.Parameter) &&
                   IoDirection == other.IoDirection;
        }

        public override bool Equals(object obj) => Equals(obj as IIoParameter);

        /// <summary>
        /// Uses the same fields as Equals, so equal objects hash alike. The unchecked block lets
        /// the multiply by 397 wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = FindParameterByNameFunc?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (FindParameterByIdentifierFunc?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (InputParameterData?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Parameter?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (int)IoDirection;
                return hashCode;
            }
        }
    }
}
