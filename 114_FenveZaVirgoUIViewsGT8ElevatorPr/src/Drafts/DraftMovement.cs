/*
 * Holds one segment of a draft motion profile: its movement type, its offset step, its drawn line
 * and a copy of that line scaled to the whole draft.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drafts
{
    internal class DraftMovement
    {
        internal DraftMovement(Movements.MovementType movementType, Vector offset)
        {
            MovementType = movementType; Offset = offset; DraftLine = new SegmentLine();
        }


        public Movements.MovementType MovementType { get; private set; }
        public Vector Offset { get; set; }
        public SegmentLine DraftLine { get; set; }
        public SegmentLine FractionalLine { get; private set; }

        /// <summary>
        /// Call this only after DraftLine is final, because FractionalLine is not recomputed when
        /// DraftLine changes later.
        /// </summary>
        public void DefineFractionalLine(Size draftSize)
        {
            FractionalLine = SegmentLine.Scale(DraftLine, draftSize);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}, Offset '{2}'", MovementType, DraftLine, Offset);
        }
    }
}
