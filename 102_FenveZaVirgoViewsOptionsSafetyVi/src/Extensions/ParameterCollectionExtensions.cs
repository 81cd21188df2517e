/*
 * Makes a collection hold the same parameters as a newer sequence by removing and adding items
 * rather than replacing the collection, and reports whether anything changed.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  internal static class ParameterCollectionExtensions
  {
    internal static bool UpdateParametersToMatch<T>(this ICollection<T> original, IEnumerable<T> latest, string collectionDescription, Logger logger) where T : ISafetyParameter
    {
      // Both differences are turned into arrays before any change, because Except is lazy and
      // would otherwise read original while it is being changed.
      T[] paramsToRemove = original.Except(latest).ToArray();
      T[] paramsToAdd = latest.Except(original).ToArray();
      int change = 0;

      foreach (T parameterToRemove in paramsToRemove)
      {
        logger.Trace("Removing parameter {0} from {1}", parameterToRemove.FullContextCaption, collectionDescription);
        original.Remove(parameterToRemove);
        change++;
      }

      foreach (T parameterToAdd in paramsToAdd)
      {
        logger.Trace("Adding parameter {0} to {1}", parameterToAdd.FullContextCaption, collectionDescription);
        original.Add(parameterToAdd);
        change++;
      }

      // Removals happen before additions, and the result is true if at least one item was removed
      // or added.
      var result = change > 0;

      if (change > 0)
      {
        logger.Debug("Made {0} change(s) to {1}", change, collectionDescription);
      }

      return result;
    }
  }
}
