/*
 * Indexes diagrams by their curve type, so adding two diagrams of the same type throws.
 */
using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public class ReferenceCurveDiagramCollection : KeyedCollection<ReferenceCurveType, IReferenceCurveDiagram>
    {
        protected override ReferenceCurveType GetKeyForItem(IReferenceCurveDiagram item) => item.ReferenceCurveType;
    }
}
