/*
 * Works out, from a direction and two diagonal end markers, which drawing pieces a motion line
 * shows: a diagonal, a horizontal segment, end dots and end arrows. The direction and both ends
 * are fixed at construction. Every flag is computed when read, so the flags always match those
 * ends.
 */
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public abstract class MotionLine
    {
        protected MotionLine(MotionDirectionType motionDirectionType, DiagonalEndType diagonalLeftEnd,
            DiagonalEndType diagonalRightEnd)
        {
            MotionDirectionType = motionDirectionType;
            DiagonalLeftEnd = diagonalLeftEnd;
            DiagonalRightEnd = diagonalRightEnd;
        }

        public MotionDirectionType MotionDirectionType { get; private set; }

        /// <summary>
        /// Any direction other than Forward uses the reverse tooltip text.
        /// </summary>
        public string MotionDirectionToolTip => MotionDirectionType == MotionDirectionType.Forward
            ? ReferenceCurveDiagrams.ForwardToolTip
            : ReferenceCurveDiagrams.ReverseToolTip;

        public DiagonalEndType DiagonalLeftEnd { get; private set; }
        public virtual DiagonalEndType DiagonalRightEnd { get; private set; }

        /// <summary>
        /// A diagonal needs both ends set. Min to Pos draws one, while None on either side hides
        /// it.
        /// </summary>
        public bool HasDiagonalLine => DiagonalLeftEnd != DiagonalEndType.None && DiagonalRightEnd != DiagonalEndType.None;

        /// <summary>
        /// A horizontal segment shows only when the left end is Pos, as in a Pos to Max line.
        /// </summary>
        public virtual bool HasHorizontalLine => DiagonalLeftEnd == DiagonalEndType.Pos;

        public bool HasLeftEndDot
        {
            get
            {
                // Dots mark only the outer ends: Min or Neg on the left, and Pos or Max on the
                // right. Zero and None get no dot.
                switch (DiagonalLeftEnd)
                {
                    case DiagonalEndType.Min:
                    case DiagonalEndType.Neg:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool HasRightEndDot
        {
            get
            {
                switch (DiagonalRightEnd)
                {
                    case DiagonalEndType.Pos:
                    case DiagonalEndType.Max:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A left arrow shows when the diagonal runs into Zero on the right. The right arrow shows
        /// exactly where the right dot does.
        /// </summary>
        public virtual bool HasLeftEndArrow => DiagonalRightEnd == DiagonalEndType.Zero;

        public bool HasRightEndArrow => HasRightEndDot;
    }
}
