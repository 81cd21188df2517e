/*
 * Keeps data loaders keyed by classifier and language. Get scans every entry and returns the first
 * one whose classifier matches while ignoring version and whose language is ordinally equal, or
 * default(T) when none matches.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;

namespace FenveZa.DeviceSupport.Diagnostics
{
    internal class DataLoaderCache<T> : Dictionary<Tuple<IClassifier, string>,T > where T : IDataLoader
    {
        internal T Get(IClassifier classifier, string language)
        {
            foreach (var kvp in this)
            {
                if (Classifier.EqualsIgnoreVersion(kvp.Key.Item1, classifier) && string.Equals(kvp.Key.Item2, language))
                {
                    return kvp.Value;
                }
            }
            return default(T);
        }
    }
}
