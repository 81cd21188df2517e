/*
 * Event data that hands an OverviewSegment to handlers.
 */
using System;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;

namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    internal class SegmentChangedEventArgs : EventArgs
    {
        public SegmentChangedEventArgs(OverviewSegment segment)
        {
            Segment = segment;
        }

        /// <summary>
        /// The public setter lets any handler replace the segment that later handlers see.
        /// </summary>
        public OverviewSegment Segment { get; set; }
    }
}
