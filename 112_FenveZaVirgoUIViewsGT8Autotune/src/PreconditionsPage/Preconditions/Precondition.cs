using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.Preconditions
{
    /// <summary>
    /// A condition the drive must meet before the autotune runs; HasError is set while it is not met.
    /// </summary>
    public abstract class Precondition : ViewModelBase
    {
        private bool _hasError;

        public bool HasError
        {
            get { return _hasError; }
            protected set
            {
                if (_hasError != value)
                {
                    _hasError = value;
                    RaisePropertyChanged(() => HasError);
                }
            }
        }

        internal abstract void Initialise(MainViewModel mainViewModel);

        internal abstract void ActivatePage();

        internal abstract void ManageEventHandlers(bool isAdd);
    }
}
