using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    /// <summary>
    /// Base type for a wrapper of all motor types
    /// </summary>
    public abstract class MotorTypeWrapper
    {

        /// <summary>
        /// Gets the motor type of this type.
        /// </summary>
        public abstract MotorType MotorType { get; }
        
        /// <summary>
        /// Gets the title for the motor view list
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Gets the title for the motor view database motors list
        /// </summary>
		public abstract string MotorsTitle { get; }

       
        /// <summary>
        /// Create a custom motor with values from the motor map view
        /// </summary>
        /// <param name="motorMap">The motor map</param>
        /// <param name="mainViewModel">The main MVVM model.  This is necessary to check parameter values for
        /// represent  open-loop and closed-loop modes</param>
        /// <returns>A custom motor with the required information</returns>
        public abstract IMotor CreateCustomMotor(MotorMapViewModel motorMap, MotorSetupViewModel mainViewModel);


        /// <summary>
        /// Create a default name for a motor
        /// </summary>
        /// <param name="motorMap">The motorMap to use</param>
        /// <returns>A suitable name for this motor</returns>
        public abstract string GenerateDefaultModelName(FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels.MotorMapViewModel motorMap);
    }
}
