namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Parameters
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
    using NLog;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Builds motor setup parameters into the main view model's list, with at most one instance per
    /// name.
    /// </summary>
    internal class ParameterFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly MotorSetupViewModel _mainViewModel;
        private readonly List<string> _addedParameterNames;

        internal ParameterFactory(MotorSetupViewModel mainViewModel)
        {
            this._mainViewModel = mainViewModel;
            // Clears the list, so creating a new factory drops every parameter added before.
            this._mainViewModel.ViewParameters.Clear();
            this._addedParameterNames = new List<string>();
        }

        /// <summary>
        /// Creates a parameter that overrides the default parameters parameters limits with new ones
        /// </summary>
        /// <param name="parameterName"> The parameter whose limits are updated</param>
        /// <param name="interfaceCaption">The caption for the interface parameter</param>
        /// <param name="minimum">The new minimum limit</param>
        /// <param name="maximum">The new maximum limit</param>
        /// <returns> the Motor setup parameter </returns>
        internal MotorSetupParameter CreateParameter(string parameterName, string interfaceCaption, double minimum, double maximum)
        {
            // No motor type list means the parameter applies to every motor type.
            return this.CreateParameter(parameterName, interfaceCaption, minimum, maximum, null);
        }

        /// <summary>
        /// Creates a parameter that overrides the default parameters parameters limits with new ones
        /// </summary>
        /// <param name="parameterName"> The parameter whose limits are updated</param>
        /// <param name="interfaceCaption">The caption for the interface parameter</param>
        /// <param name="minimum">The new minimum limit</param>
        /// <param name="maximum">The new maximum limit</param>
        /// <param name="validMotorTypes">The valid motor types</param>
        /// <returns>The Motor setup parameter</returns>
        internal MotorSetupParameter CreateParameter(string parameterName, string interfaceCaption, double minimum, double maximum, params MotorType[] validMotorTypes)
        {
            // Callers must handle null, both here and when the parameter is rejected.
            if (string.IsNullOrEmpty(parameterName))
            {
                return null;
            }

            // A repeated name returns the first instance. The new caption, limits and motor types
            // are ignored. First throws if that entry has left ViewParameters.
            if (this._addedParameterNames.Contains(parameterName))
            {
                return this._mainViewModel.ViewParameters.First(vp => vp.Name.Equals(parameterName)) as MotorSetupParameter;
            }

            var mParam = new MotorSetupParameter(parameterName, this._mainViewModel.ViewDevice, interfaceCaption, minimum, maximum, validMotorTypes);
            // State is evaluated once, against the main view model as it is now.
            var parameterValidState = mParam.CheckParameterState(this._mainViewModel);

            // Invalid or Disabled parameters are neither added nor remembered, so a later call
            // with the same name builds them again.
            if (parameterValidState == UiValidStatus.Valid || parameterValidState == UiValidStatus.InvalidButEditable)
            {
                this._mainViewModel.ViewParameters.Add(mParam);
                this._addedParameterNames.Add(parameterName);
                return mParam;
            }

            return null;
        }
    }
}
