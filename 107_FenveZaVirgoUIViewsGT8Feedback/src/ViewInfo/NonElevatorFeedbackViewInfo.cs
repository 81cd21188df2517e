/*
 * Registers the non-elevator variant of the feedback view. It sets the view title and view id, and
 * limits the view to one drive family, excluding elevator drives and several other drive
 * classifiers.
 */
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewInfo
{
    /// <summary>
    /// NonShared makes the MEF container create a separate instance for each import instead of
    /// sharing one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NonElevatorFeedbackViewInfo : FeedbackViewInfo
    {
        public NonElevatorFeedbackViewInfo()
        {
            Text = SR.FeedbackTitle;
        }

        public override string ViewId
        {
            get
            {
                return "Virgo.UI.Views.GT8.Feedback";
            }
        }

        /// <summary>
        /// Applies only to the Unidrive family, minus elevator, LANTERIX, Commander SK and Commander SE
        /// drives; every condition must hold.
        /// </summary>
        public override bool IsViewApplicableForDevice(IDevice device)
        {
            // The conditions are evaluated left to right with short-circuiting, so the family
            // check runs before any exclusion check.
            return Products.IsOneOf(device.Classifier, Products.Unidrive) && !IsElevatorDrive(device)
                && !ViewInfoHelper.IsLanterixDrive(device.Classifier) && !Products.IsOneOf(device.Classifier, Products.CommanderSK)
                    && !Products.IsOneOf(device.Classifier, Products.CommanderSE);
        }
    }
}
