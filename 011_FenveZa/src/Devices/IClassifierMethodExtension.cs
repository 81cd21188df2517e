namespace FenveZa.Devices
{
    /// <summary>
    /// A named classifier method supplied by a plug-in (exported with
    /// ClassifierMethodMetadataAttributes).
    /// </summary>
    public interface IClassifierMethodExtension
    {
        object Method(IClassifier classifier, object arg1, object arg2);
    }
}
