/*
 * Core feedback flags (basic closed loop, dual encoder, linear), extended by parameter models for
 * the sensorless filter, feedback mode and motor control feedback. Only IsDualEncoder and IsLinear
 * are settable.
 */
using System.ComponentModel;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Services.FeedbackService
{
    public interface IFeedbackCoreService : INotifyPropertyChanged
    {
        bool IsBasicClosedLoopSetup { get; }

        bool IsDualEncoder { get; set; }

        bool IsLinear { get; set; }
    }

    public interface IFeedbackService : IFeedbackCoreService
    {
        IParameterModel SensorlessModeFilterModel { get; }

        bool SensorlessSettingsConfigurationApplicable { get; }

        IParameterModel FeedbackModeModel { get; }

        IParameterModel MotorControlFeedbackModel { get; }
    }
}
