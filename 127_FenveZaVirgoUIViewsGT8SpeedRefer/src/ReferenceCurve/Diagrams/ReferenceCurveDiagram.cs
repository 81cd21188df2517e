/*
 * Base class for each curve diagram. A subclass supplies its curve type, its description and the
 * four end markers, and Initialise turns those markers into a forward line and a reverse line. The
 * label flags read the markers directly, so they are valid before Initialise, but ForwardLine and
 * ReverseLine stay null until it runs. Equality and ToString both use only the curve type.
 */
using System;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public abstract class ReferenceCurveDiagram : IReferenceCurveDiagram, IEquatable<IReferenceCurveDiagram>
    {
        public abstract ReferenceCurveType ReferenceCurveType { get; }
        public abstract string Description { get; }

        public ForwardLine ForwardLine { get; private set; }

        public ReverseLine ReverseLine { get; private set; }

        /// <summary>
        /// A forward line ending at Max, for example, shows the +M label even when the reverse line
        /// has no ends.
        /// </summary>
        public bool HasLabelPlusM => ForwardRightEnd == DiagonalEndType.Max || ReverseLeftEnd == DiagonalEndType.Min;

        public bool HasLabelMinusM => ForwardLeftEnd == DiagonalEndType.Min || ReverseRightEnd == DiagonalEndType.Max;

        public bool HasLabelPlusN => ForwardLeftEnd == DiagonalEndType.Pos || ForwardRightEnd == DiagonalEndType.Pos;

        public bool HasLabelMinusN => ForwardLeftEnd == DiagonalEndType.Neg || ReverseLeftEnd == DiagonalEndType.Pos || ReverseRightEnd == DiagonalEndType.Pos;

        /// <summary>
        /// Every end defaults to None, so a subclass that overrides none of them gets lines with no
        /// diagonal.
        /// </summary>
        protected virtual DiagonalEndType ForwardLeftEnd => DiagonalEndType.None;
        protected virtual DiagonalEndType ForwardRightEnd => DiagonalEndType.None;
        protected virtual DiagonalEndType ReverseLeftEnd => DiagonalEndType.None;
        protected virtual DiagonalEndType ReverseRightEnd => DiagonalEndType.None;

        public void Initialise()
        {
            ForwardLine = new ForwardLine(ForwardLeftEnd, ForwardRightEnd);
            ReverseLine = new ReverseLine(ReverseLeftEnd, ReverseRightEnd);
        }

        /// <summary>
        /// other must not be null. Diagrams of different classes with the same curve type compare
        /// equal.
        /// </summary>
        public bool Equals(IReferenceCurveDiagram other) => ReferenceCurveType.Equals(other.ReferenceCurveType);

        public override string ToString() => (string.Format("{0}", ReferenceCurveType));
    }
}
