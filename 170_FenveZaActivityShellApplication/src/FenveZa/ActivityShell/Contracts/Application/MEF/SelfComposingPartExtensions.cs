using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Core;

namespace FenveZa.ActivityShell.Contracts.Application.MEF
{
    /// <summary>
    /// Extension methods that let a part satisfy its own imports from the application container.
    /// </summary>
    public static class SelfComposingPartExtensions
    {
        /// <summary>
        /// Satisfies the imports of the part once, without recomposition.
        /// </summary>
        /// <param name="part">Part to compose.</param>
        public static void ComposePart(this ISelfComposingPart part)
        {
            Compose(part, false);
        }

        /// <summary>
        /// Composes the part, optionally allowing recomposition.
        /// </summary>
        /// <param name="part">Part to compose.</param>
        /// <param name="allowRecomposition">True to add the part to the container so it can be recomposed.</param>
        public static void ComposePart(this ISelfComposingPart part, bool allowRecomposition)
        {
            Compose(part, allowRecomposition);
        }

        /// <summary>
        /// Both public overloads funnel here. SystemInstances.MEFContainer must already be
        /// assigned, or the call fails before composing anything.
        /// </summary>
        private static void Compose(object part, bool allowRecomposition)
        {
            try
            {
                // SatisfyImportsOnce fills the imports but does not keep the part, so later export
                // changes never reach it. The batch adds the part to the container, which lets
                // recomposable imports update and also exposes the part's own exports.
                if (!allowRecomposition)
                {
                    ((ICompositionService)SystemInstances.MEFContainer).SatisfyImportsOnce(part);
                }
                else
                {
                    CompositionBatch batch = new CompositionBatch();
                    batch.AddPart(part);
                    SystemInstances.MEFContainer.Compose(batch);
                }
            }
            catch (CompositionException)
            {
                // Rethrows unchanged, so composition errors reach the caller with their original
                // stack.
                throw;
            }
        }
    }
}
