/*
 * Declares a factory whose one method builds a wizard's summary as a collection of summary element
 * view models.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Summary
{
    public interface IWizardSummaryElementFactory
    {
        /// <summary>
        /// WizardSummaryElement 
        /// </summary>
        WizardSummaryElementViewModelCollection CreateWizardSummaryElements();
    }
}
