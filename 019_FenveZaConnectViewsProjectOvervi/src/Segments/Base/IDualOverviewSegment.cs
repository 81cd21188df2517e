/*
 * Segment that reports a mismatch, with a key, a settable order, and an event when it changes.
 */
using System;
using FenveZa.Connect.Views.ProjectOverview.Popups;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    internal interface IDualOverviewSegment
    {
        string MismatchKey { get; }
        int MismatchOrder { get; set; }
        Mismatch Mismatch { get; }
        event EventHandler MismatchChanged;
    }
}
