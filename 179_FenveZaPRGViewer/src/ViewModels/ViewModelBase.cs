using System.ComponentModel;

namespace FenveZa.PRG_Viewer.ViewModels
{
    /// <summary>
    /// Base of the viewer's view models: raises PropertyChanged for the bound properties.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
