/*
 * Scope view entry for devices whose classifier matches one of four product codes, is not in a
 * second exclusion set and fails the elevator-drive check. Because of that last test, this entry
 * and the elevator entry can never both apply to the same device.
 */
namespace FenveZa.Virgo.UI.Views.Scope.ViewInfo
{
    using System.ComponentModel.Composition;
    using Devices;
    using GT8.DriveViewCommon.ViewInfo;
    using Virgo.UI.Views.Scope.Strings;

    /// <summary>
    /// Implements ScopeViewInfo for all valid standard GT8 products.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NonElevatorScopeViewInfo : ScopeViewInfo
    {
        public NonElevatorScopeViewInfo()
        {
            Text = SR.ToolTitle;
        }

        public override string ViewId
        {
            get { return "Virgo.UI.Views.GT8.Scope"; }
        }

        public override bool IsViewApplicableForDevice(Devices.IDevice device)
        {
            // All three tests must pass, so a match in IsA is overridden by the exclusion set or
            // by the elevator check.
            return IsA(device.Classifier) && !IsNotA(device.Classifier) && !IsElevatorDrive(device);
        }

        private static bool IsA(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, 0) ||
                   Products.IsOneOf(classifier, 262) ||
                   Products.IsOneOf(classifier, 267) ||
                   Products.IsOneOf(classifier, 266);
        }

        private static bool IsNotA(IClassifier classifier)
        {
            // Excludes the helper's drive check and two further product codes, even when IsA
            // accepts the classifier.
            return ViewInfoHelper.IsLanterixDrive(classifier) || Products.IsOneOf(classifier, 70) || Products.IsOneOf(classifier, 23);
        }
    }
}
