/*
 * Points the shared freeze-input view model at the F2-prefixed trigger source, mode and position
 * source parameter names.
 */
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    public class FreezeInput2ViewModel : FreezeInputViewModel
    {
         /// <summary>
         /// Same three overrides as FreezeInput1ViewModel, with F2 prefix.
         /// </summary>
         internal override string FreezeTriggerSourceParameterName => "F2FreezeTriggerSrc";

         internal override string FreezeModeParameterName => "F2FreezeMode";

         internal override string FreezePositionSourceParameterName => "F2FreezePositionSrc";
    }
}
