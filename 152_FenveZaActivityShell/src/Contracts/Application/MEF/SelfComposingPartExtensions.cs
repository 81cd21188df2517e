using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Core;

namespace FenveZa.ActivityShell.Contracts.Application.MEF
{
  public static class SelfComposingPartExtensions
  {
    /// <summary>
    /// Composes the part.
    /// </summary>
    /// <param name="part">The part.</param>
    public static void ComposePart(this ISelfComposingPart part)
    {
      // SatisfyImportsOnce fills the imports once and does not keep the part for later
      // recomposition.
      Compose(part, false);
    }

    /// <summary>
    /// Composes the part.
    /// </summary>
    /// <param name="part">The part.</param>
    /// <param name="allowRecomposition">Whether to allow recomposition if this part has already been composed.</param>
    /// <exception cref="CompositionException"></exception>
    public static void ComposePart(this ISelfComposingPart part, bool allowRecomposition)
    {
      Compose(part, allowRecomposition);
    }

    private static void Compose(object part, bool allowRecomposition)
    {
      try
      {
        // Satisfy application imports in case of self-declared exports
        if (!allowRecomposition)
          AttributedModelServices.SatisfyImportsOnce(SystemInstances.MEFContainer, part);
        else
        {
          // A batch adds the part to the container, so its recomposable imports can be updated
          // when exports change later.
          var batch = new CompositionBatch();
          batch.AddPart(part);
          SystemInstances.MEFContainer.Compose(batch);
        }
      }
      catch (CompositionException)
      {
        // Rethrown unchanged, keeping the original stack trace.
        throw;
      }
    }
  }
}
