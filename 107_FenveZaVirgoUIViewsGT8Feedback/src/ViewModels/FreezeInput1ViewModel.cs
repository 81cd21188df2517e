/*
 * Points the shared freeze-input view model at its F1-prefixed trigger source, mode and position
 * source parameter names.
 */
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
   public class FreezeInput1ViewModel : FreezeInputViewModel
   {
      /// <summary>
      /// Only the F1 prefix differs from FreezeInput2ViewModel.
      /// </summary>
      internal override string FreezeTriggerSourceParameterName => "F1FreezeTriggerSrc";

      internal override string FreezeModeParameterName => "F1FreezeMode";

      internal override string FreezePositionSourceParameterName => "F1FreezePositionSrc";
   }
}
