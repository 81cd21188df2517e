/*
 * Carries a nullable feedback mode and selection plus the list of feedback sources offered, which
 * starts empty.
 */
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using static FenveZa.Setup.Core;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public class FeedbackSetting
    {
        public int? FeedbackMode { get; set; }

        public int? FeedbackSelect { get; set; }

        public List<FeedbackSource> FeedbackInterfaceSources { get; } = new List<FeedbackSource>();
        
        public FeedbackSetting() { }       

        /// <summary>
        /// A null argument keeps the empty initial list; otherwise the caller's list instance
        /// itself is held, so later changes to it show here.
        /// </summary>
        public FeedbackSetting(List<FeedbackSource> sources)
        {

            FeedbackSelect = null;
            FeedbackMode = null;

            if (sources != null)
            {
                FeedbackInterfaceSources = sources;
            }
        }
    }
}
