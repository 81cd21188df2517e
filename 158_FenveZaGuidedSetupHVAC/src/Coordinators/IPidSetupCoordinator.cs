/*
 * Contract for the PID setup step, grouped into feedback, reference source, proportional, integral
 * and differential gains, output limiting, and error-response inversion.
 */
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
  public interface IPidSetupCoordinator : ICoordinator
  {
    bool PidSetupApplicable { get; }
    IEnumerable<IParameterModel> PidFeedbackModels { get; }

    #region Pid Reference
    /// <summary>
    /// Uses PidReferenceType, whose two values match the fixed and analog model groups below.
    /// </summary>
    PidReferenceType PidReferenceSource { get; set; }
    IEnumerable<IParameterModel> PidReferenceFixedModels { get; }
    IEnumerable<IParameterModel> PidReferenceAnalogModels { get; }
    #endregion

    #region Prop and Int Gain 

    /// <summary>
    /// Like PidOutputLimitingRequired and PidErrorResponseInverted, held as a long rather than a
    /// bool.
    /// </summary>
    long IsDifferentialGainRequired { get; set; }
    IEnumerable<IParameterModel> PropIntGainModels { get; }
    bool DiffGainSetupApplicable { get; }
    IEnumerable<IParameterModel> DiffGainModels { get; }

    #endregion Prop and Int Gain

    #region Pid Output Limiting

    long PidOutputLimitingRequired { get; set; }
    IEnumerable<IParameterModel> PidOutputLimitingModels { get; }
    bool PidOutputLimitingSetupApplicable { get; }
    #endregion

    #region Pid Error Response
    long PidErrorResponseInverted { get; set; }
    #endregion
  }
}
