/*
 * Carries to the handlers the name of the encoder model property that changed.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
    using System;

    public sealed class EncoderModelParameterChangedEventArgs : EventArgs
    {
	    public EncoderModelParameterChangedEventArgs(string propertyName)
	    {
		    PropertyName = propertyName;
	    }

	    public string PropertyName { get; }
    }
}
