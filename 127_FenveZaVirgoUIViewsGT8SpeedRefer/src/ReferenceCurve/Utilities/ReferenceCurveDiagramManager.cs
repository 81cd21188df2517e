/*
 * View model holding the available reference curve diagrams and the one currently shown. The
 * constructor builds the collection once through ReferenceCurveDiagramFactory, so any
 * InvalidOperationException from the factory's checks escapes the constructor. It then selects the
 * diagram for ReferenceCurveType.Unspecified, which those checks require to exist.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Utilities
{
    public class ReferenceCurveDiagramManager : ViewModelBase
    {
        #region fields

        private IReferenceCurveDiagram _currentReferenceCurveDiagram;

        #endregion

        #region constructor

        public ReferenceCurveDiagramManager()
        {
            ReferenceCurveDiagrams = CreateDiagrams();
            CurrentReferenceCurveDiagram = ReferenceCurveDiagrams[ReferenceCurveType.Unspecified];
        }

        #endregion

        #region properties

        /// <summary>
        /// Collection of <see cref="IReferenceCurveDiagram"/>s available
        /// </summary>
        public ReferenceCurveDiagramCollection ReferenceCurveDiagrams { get; private set; }

        /// <summary>
        /// The current diagram that's being displayed
        /// </summary>
        public IReferenceCurveDiagram CurrentReferenceCurveDiagram 
        {
            get { return _currentReferenceCurveDiagram; }
            set
            {
                // ReferenceEquals compares instances, so assigning the diagram already selected
                // raises no PropertyChanged, while any other instance does.
                if (!ReferenceEquals(_currentReferenceCurveDiagram, value))
                {
                    _currentReferenceCurveDiagram = value;
                    RaisePropertyChanged(() => CurrentReferenceCurveDiagram);
                }
            }
        }

	    #endregion

        #region methods

        private static ReferenceCurveDiagramCollection CreateDiagrams()
        {
            // A new factory is made on each call, and with its NonShared imports each manager gets
            // its own diagram instances.
            var factory = new ReferenceCurveDiagramFactory();
            return factory.CreateDiagrams();
        }

        #endregion
    }
}
