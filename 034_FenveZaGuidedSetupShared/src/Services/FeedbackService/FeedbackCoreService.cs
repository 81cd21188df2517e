/*
 * Reports a fixed feedback configuration: basic closed-loop setup always reads true, while
 * dual-encoder and linear always read false and discard assignments.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Services.FeedbackService
{
    public sealed class FeedbackCoreService : BindableBase, IFeedbackCoreService, INotifyPropertyChanged
    {
        public bool IsBasicClosedLoopSetup { get; } = true;
        public bool IsDualEncoder { get => false; set { } }
        public bool IsLinear { get => false; set { } }
    }
}
