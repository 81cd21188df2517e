/*
 * Reports fixed F600 feedback settings: basic closed-loop setup is true, dual encoder and linear
 * are false, and both setters discard any value.
 */
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Services.FeedbackService.F600
{
    public class FeedbackCoreService : BindableBase, IFeedbackCoreService
    {
        public bool IsBasicClosedLoopSetup => true;

        public bool IsDualEncoder
        {
            get { return false; }
            set { }
        }

        public bool IsLinear
        {
            get { return false; }
            set { }
        }
    }
}
