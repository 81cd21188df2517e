/*
 * Pump control choices: NoSelection is -1 with the display name "Not Selected", and Hvac follows
 * as 0.
 */
using System.ComponentModel.DataAnnotations;
using FenveZa.GuidedSetup.Shared.Attributes;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;

namespace FenveZa.GuidedSetup.HVAC.Enums
{
  public enum PumpControlType 
  {
    [Display(Name = "Not Selected")] 
    NoSelection = -1,
    Hvac,
  }
}
