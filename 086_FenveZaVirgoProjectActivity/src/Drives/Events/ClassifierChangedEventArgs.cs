using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Reports which classifier property changed together with the resulting classifier.
    /// </summary>
    public class ClassifierChangedEventArgs : EventArgs
	{

        /// <summary>
        /// The name of the property that changed.
        /// </summary>
	    public string PropertyName { get; private set; }

        /// <summary>
        /// The new classifier
        /// </summary>
        public IClassifier NewClassifier { get; private set; }

        /// <summary>
        /// The property name is kept as given and not validated against real property names.
        /// </summary>
        public ClassifierChangedEventArgs(string propertyName, IClassifier newClassifier)
        {
            PropertyName = propertyName;
            NewClassifier = newClassifier;
        }
    }
}
