/*
 * Adds a settable reason text to an option module selector.
 */
using System.ComponentModel;

namespace RENLEZA.Aoi.Models.OptionModule
{
    public interface IOptionModuleSelectorWithReasonModel : IOptionModuleSelectorModel, INotifyPropertyChanged
    {
        string SelectionReason { get; set; }
    }
}
