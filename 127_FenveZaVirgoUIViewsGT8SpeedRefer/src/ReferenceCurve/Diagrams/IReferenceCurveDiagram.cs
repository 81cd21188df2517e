/*
 * Contract for a reference curve diagram, keyed by its curve type and set up through Initialise.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public interface IReferenceCurveDiagram : IEquatable<IReferenceCurveDiagram>
    {
        ReferenceCurveType ReferenceCurveType { get; }

        void Initialise();
    }
}
