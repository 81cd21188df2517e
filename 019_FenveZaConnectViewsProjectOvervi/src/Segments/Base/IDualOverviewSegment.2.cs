/*
 * Segments exposing a Mismatch with a key and a settable order, and raising MismatchChanged when
 * it changes.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    using System;
    using FenveZa.Connect.Views.ProjectOverview.Popups;

    internal interface IDualOverviewSegment
    {
        event EventHandler MismatchChanged;

        string MismatchKey { get; }

        int MismatchOrder { get; set; }

        Mismatch Mismatch { get; }
    }
}
