/*
 * Declares nine reference-curve diagrams, each a ReferenceCurveDiagram subclass exported through
 * MEF under the IReferenceCurveDiagram contract and tagged with its own DiagramPriority, so a
 * composition container that imports many of that contract can collect them all. Each class maps
 * one ReferenceCurveType to a description string from the resource class aliased as strings. Every
 * class except the unspecified one also fixes four DiagonalEndType values: the left and right ends
 * of a forward line and of a reverse line. The classes hold no fields or other state of their own.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams;

using strings = FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings.ReferenceCurveDiagrams;
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Exports
{

    #region Negmin

    /// <summary>
    /// Priorities follow a pattern: the tens digit separates Negmin (1x) from Posmin (2x), and the
    /// units digit orders unipolar zero 0, unipolar nonzero 2, bipolar zero 3 and bipolar nonzero
    /// 5; no two values in this file repeat.
    /// </summary>
    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(10)]
    public class NegminUnipolarZeroDiagram
        : ReferenceCurveDiagram
    {
        /// <summary>
        /// Binds this diagram to one curve type; each class here returns a different
        /// ReferenceCurveType member, so no two exports in this file share a type.
        /// </summary>
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.NegminUnipolarZero; }
        }

        public override string Description
        {
            // The property name mirrors the enum member name, and a new diagram needs a matching
            // entry in the aliased strings class for this getter to compile.
            get { return strings.NegminUnipolarZero; }
        }

        #region Private members

        /// <summary>
        /// The forward line runs from Zero on the left to Max on the right; Max is the forward
        /// right end in all eight diagrams that override it.
        /// </summary>
        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            // Only this diagram sets both reverse ends to None; every other override in the file
            // gives the reverse ends values other than None.
            get { return DiagonalEndType.None; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.None; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(12)]
    public class NegminUnipolarNonzeroDiagram
        : ReferenceCurveDiagram
    {
        #region Public members

        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.NegminUnipolarNonzero; }
        }

        public override string Description
        {
            get { return strings.NegminUnipolarNonzero; }
        }

        #endregion

        #region Private members

        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        /// <summary>
        /// Reverse ends Zero and Pos differ from the forward ends Zero and Max. In each Negmin
        /// diagram the forward and reverse ends differ, while in each Posmin diagram they are
        /// equal.
        /// </summary>
        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Pos; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(13)]
    public class NegminBipolarZeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.NegminBipolarZero; }
        }

        public override string Description
        {
            get { return strings.NegminBipolarZero; }
        }

        #region Private members

        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            // Zero is both the right reverse end and the left forward end, with Min and Max at the
            // outer ends.
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(15)]
    public class NegminBipolarNonzeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.NegminBipolarNonzero; }
        }

        public override string Description
        {
            get { return strings.NegminBipolarNonzero; }
        }

        #region Private members

        protected override DiagonalEndType ForwardLeftEnd
        {
            // Neg is a forward left end only here; compared with the bipolar zero variant, the
            // forward left Zero becomes Neg and the reverse right Zero becomes Pos.
            get { return DiagonalEndType.Neg; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Pos; }
        }

        #endregion
    }

    #endregion

    #region Posmin

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(20)]
    public class PosminUnipolarZeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.PosminUnipolarZero; }
        }

        public override string Description
        {
            get { return strings.PosminUnipolarZero; }
        }

        #region Private members

        /// <summary>
        /// Forward and reverse lines share the same Zero to Max ends, as do the forward and reverse
        /// lines of every other Posmin diagram.
        /// </summary>
        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Zero; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(22)]
    public class PosminUnipolarNonzeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.PosminUnipolarNonzero; }
        }

        public override string Description
        {
            get { return strings.PosminUnipolarNonzero; }
        }

        #region Private members

        protected override DiagonalEndType ForwardLeftEnd
        {
            // Compared with the unipolar zero variant, Pos replaces Zero on both left ends, and
            // both right ends stay Max.
            get { return DiagonalEndType.Pos; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Pos; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(23)]
    public class PosminBipolarZeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.PosminBipolarZero; }
        }

        public override string Description
        {
            get { return strings.PosminBipolarZero; }
        }

        #region Private members

        /// <summary>
        /// Both lines span Min to Max. PosminBipolarNonzeroDiagram returns the same four end
        /// values, so these two diagrams differ only in curve type, description and priority.
        /// </summary>
        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        #endregion
    }

    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(25)]
    public class PosminBipolarNonzeroDiagram
        : ReferenceCurveDiagram
    {
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.PosminBipolarNonzero; }
        }

        public override string Description
        {
            get { return strings.PosminBipolarNonzero; }
        }

        #region Private members

        /// <summary>
        /// Same four end values as PosminBipolarZeroDiagram above.
        /// </summary>
        protected override DiagonalEndType ForwardLeftEnd
        {
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ForwardRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        protected override DiagonalEndType ReverseLeftEnd
        {
            get { return DiagonalEndType.Min; }
        }

        protected override DiagonalEndType ReverseRightEnd
        {
            get { return DiagonalEndType.Max; }
        }

        #endregion
    }

    #endregion

    #region Unspecified

    /// <summary>
    /// Priority 255 is far above every other priority in this file, which all lie between 10 and
    /// 25.
    /// </summary>
    [Export(typeof(IReferenceCurveDiagram))]
    [DiagramPriority(255)]
    public class UnspecifiedDiagram
        : ReferenceCurveDiagram
    {
        /// <summary>
        /// No DiagonalEndType property is overridden here, so all four end values come from the
        /// ReferenceCurveDiagram base class.
        /// </summary>
        public override ReferenceCurveType ReferenceCurveType
        {
            get { return ReferenceCurveType.Unspecified; }
        }

        public override string Description
        {
            get { return strings.Unspecified; }
        }
    }

    #endregion

}
