/*
 * Turns the IReferenceCurveDiagram parts imported through MEF into a ready
 * ReferenceCurveDiagramCollection. The constructor fills the imported sequence through
 * Core.IoC.SatisfyImports, so CreateDiagrams depends on that having run first. CreateDiagrams
 * first runs three checks that can throw InvalidOperationException. It then calls Initialise on
 * each diagram and adds it to the collection. Together the checks require a non-empty import set
 * in which every ReferenceCurveType value has exactly one diagram.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams;
using NLog;
using Logger = NLog.Logger;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Utilities
{
    internal class ReferenceCurveDiagramFactory
    {
        #region fields

        /// <summary> Logger /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    	/// <summary>
    	/// The NonShared creation policy makes the container create fresh diagram instances for
    	/// this factory rather than reusing shared ones.
    	/// </summary>
    	[ImportMany(typeof(IReferenceCurveDiagram), RequiredCreationPolicy = CreationPolicy.NonShared)]
        private IEnumerable<IReferenceCurveDiagram> _importedReferenceCurveDiagrams;

	    #endregion

        #region constructor

        public ReferenceCurveDiagramFactory()
        {
            Core.IoC.SatisfyImports(this);
        }

        #endregion

        #region methods

        public ReferenceCurveDiagramCollection CreateDiagrams()
        {
            Logger.Debug("Creating reference curve diagrams");
            
            // Validation runs before the loop, so no diagram is initialised when the import set is
            // rejected.
            VerifyImports();

            var newCollection = new ReferenceCurveDiagramCollection();

            foreach (var diagram in _importedReferenceCurveDiagrams)
            {
                diagram.Initialise();
                newCollection.Add(diagram);

                Logger.Debug("Created {0}", diagram);
            }

            Logger.Info("Created {0} diagrams", newCollection.Count);

            return newCollection;
        }

        private void VerifyImports()
        {
            VerifyImportsFound();
            VerifyUniqueDiagramTypes();
            VerifyAllDiagramTypesImported();
        }

        private void VerifyImportsFound()
        {
            if (!_importedReferenceCurveDiagrams.Any())
            {
                const string msg = "There are no imported reference curve diagrams";
                throw new InvalidOperationException(msg);
            }
        }

        private void VerifyUniqueDiagramTypes()
        {
            // GroupBy by curve type followed by Skip(1) keeps every diagram after the first of its
            // type: three diagrams of one type yield two duplicates, and all-unique types yield
            // none.
            var duplicates = _importedReferenceCurveDiagrams
                .GroupBy(d =>
                         d.ReferenceCurveType)
                .SelectMany(grp => grp.Skip(1));

            if (duplicates.Any())
            {
                var duplicateType = duplicates.First().ReferenceCurveType;
                throw new InvalidOperationException(String.Format("There are at least two imported reference curve diagrams with diagram type {0}", duplicateType));
            }
        }

        private void VerifyAllDiagramTypesImported()
        {
            var allTypes = 
                Enum.GetValues(typeof (ReferenceCurveType)).Cast<ReferenceCurveType>();

            var importedTypes =
                _importedReferenceCurveDiagrams.Select(d => d.ReferenceCurveType);

            // Except leaves each enum value that no imported diagram reports; if the enum has
            // values A and B and only A was imported, B is the one named in the exception.
            var notImportedTypes = allTypes.Except(importedTypes);
            
            if (notImportedTypes.Any())
            {
                var notImportedType = notImportedTypes.First();
                throw new InvalidOperationException(String.Format("There is no imported reference curve diagram with diagram type {0}", notImportedType));    
            }
        }

        #endregion
    }
}
