using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    /// <summary>
    /// The run's stages in the order they are reached.
    /// </summary>
    internal class ProgressStageViewModelCollection : ObservableCollection<ProgressStageViewModel>
    {
    }
}
