using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.Scope.Parameters;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    public class NVMediaCardSetupViewModel : ViewModelBase
    {
        private MainViewModel _mainViewModel;

        public IToolParameter ModeParameter { get; set; }

        public IToolParameter AutoSaveModeParameter { get; set; }

        public IToolParameter AutoSaveResetParameter { get; set; }

        public IToolParameter AutoSaveFileNumberParameter { get; private set; }

        public IToolParameter AutoSaveStatusParameter { get; private set; }

        public IToolParameter MediaCardTypeFittedParameter { get; private set; }

        /// <summary>
        /// The list of operational modes, in the order of the parameter values
        /// </summary>
        public ObservableCollection<string> Modes { get; set; }

        /// <summary>
        /// The list of auto-save modes, in the order of the parameter values
        /// </summary>
        public ObservableCollection<string> AutoSaveModes { get; set; }

        /// <summary>
        /// Gets the main view-model which is the parent of this resource
        /// </summary>
        public MainViewModel MainViewModel
        {
            get
            {
                return _mainViewModel;
            }
        }

        /// <summary>
        /// Populates the NV media card parameters and instantiates the corresponding collections of labels
        /// </summary>
        /// <param name="mainViewModel">The main view-model containing the device data</param>
        /// <returns>True if the auto-save function is available</returns>
        internal bool Initialise(MainViewModel mainViewModel)
        {
            this._mainViewModel = mainViewModel;

            this.ModeParameter = new LiveScopeParameter("ScopeMode", mainViewModel.ViewDevice);
            // Mode 2 is never left active when the view opens; it is switched to 1 before the
            // parameter is registered.
            if (this.ModeParameter.Value == (PValue)2)
            {
                this.ModeParameter.SetValue((PValue)1);
            }
            mainViewModel.AddValidParameter(this.ModeParameter);

            this.AutoSaveModeParameter = new LiveScopeParameter("ScopeAutoSaveMode", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(this.AutoSaveModeParameter);

            this.AutoSaveResetParameter = new LiveScopeParameter("ScopeAutoSaveReset", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(this.AutoSaveResetParameter);

            this.AutoSaveFileNumberParameter = new LiveScopeParameter("ScopeAutoSaveFileNumber", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(this.AutoSaveFileNumberParameter);

            this.AutoSaveStatusParameter = new LiveScopeParameter("ScopeAutoSaveStatus", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(this.AutoSaveStatusParameter);
            
            this.MediaCardTypeFittedParameter = new LiveScopeParameter("NvmcTypeFitted", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(this.MediaCardTypeFittedParameter);

            this.Modes = new ObservableCollection<string>();
            // Labels are added in the parameter's caption order, so an item's index in the list
            // equals the parameter value it stands for.
            foreach (IEnum mode in this.ModeParameter.MnemonicCaptionList)
            {
                this.Modes.Add(mode.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // If the auto-save function is not available in this product
            if (this.AutoSaveModeParameter.MenuNumber == 0 && this.AutoSaveModeParameter.ParamNumber == 0)
            {
                this.RaiseAllPropertiesChanged();
                return false;
            }

            this.AutoSaveModes = new ObservableCollection<string>();          
            foreach (IEnum autoSaveMode in this.AutoSaveModeParameter.MnemonicCaptionList)
            {
                this.AutoSaveModes.Add(autoSaveMode.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            this.RaiseAllPropertiesChanged();
            return true;
        }
    }
}
