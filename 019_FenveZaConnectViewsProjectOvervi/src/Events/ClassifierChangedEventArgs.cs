/*
 * Event data carrying an IClassifier, stored by the constructor and exposed read-only to handlers.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    internal class ClassifierChangedEventArgs: EventArgs
    {
        public ClassifierChangedEventArgs(IClassifier classifier)
        {
            Classifier = classifier;
        }

        public IClassifier Classifier { get; }
    }
}
