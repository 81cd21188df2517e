using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels
{
    /// <summary>
    /// Represents the motor setup page of the config tool
    /// </summary>
    internal class MotorSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the motor setup tool.  Used by motor setup link from the config page
        /// </summary>
        public ViewInfoAndCommand MotorSetupTool { get; private set; }

        /// <summary>
        /// Initialise the object with the specified mainviewmodel
        /// </summary>
        /// <param name="mainViewModel">the main view model that contain all references to the overall tool</param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // MotorSetupTool stays null until this runs. The reference is read once here and no
            // property change is raised, so a binding made earlier keeps the null value.
            MotorSetupTool = mainViewModel.ToolAssigner.MotorSetupTool;
        }
    }
}
