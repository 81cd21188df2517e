namespace FenveZa.Devices
{
    /// <summary>
    /// A named classifier variable range supplied by a plug-in (exported with
    /// ClassifierVariableMetadataAttributes).
    /// </summary>
    public interface IClassifierVariableExtension
    {
        decimal Minimum(IClassifier classifier);

        decimal Maximum(IClassifier classifier);
    }
}
