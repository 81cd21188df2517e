/*
 * Holds the three settings of one freeze input: the trigger source, the freeze mode and the
 * position source. Each setting is built by a parameter factory from a definition that combines
 * the freeze input type with a setting name. All three properties stay null until Initialise has
 * run.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.General;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    public class FreezeInputViewModel : ViewModelBase
    {
        /// <summary>
        /// Goes into every definition this object builds, so all three parameters belong to the
        /// same freeze input.
        /// </summary>
        private readonly FreezeInputType _freezeInputType;

        internal FreezeInputViewModel(FreezeInputType freezeInputType)
        {
            _freezeInputType = freezeInputType;
        }

        public ICachedToolParameter FreezeTriggerSourceParameter { get; private set; }

        public ICachedToolParameter FreezeModeParameter { get; private set; }

        public ICachedToolParameter FreezePositionSourceParameter { get; private set; }

        /// <summary>
        /// The factory's ViewData and the stored freeze input type are the same for all three
        /// parameters; only the setting name differs. Calling this again replaces the parameters
        /// but raises no notification.
        /// </summary>
        internal void Initialise(ParameterFactory factory)
        {
            FreezeTriggerSourceParameter = factory.CreateParameter(
                        new FreezeInputParameterDefinition(factory.ViewData, _freezeInputType, "FreezeTriggerSrc"));

            FreezeModeParameter = factory.CreateParameter(
                        new FreezeInputParameterDefinition(factory.ViewData, _freezeInputType, "FreezeMode"));

            FreezePositionSourceParameter = factory.CreateParameter(
                        new FreezeInputParameterDefinition(factory.ViewData, _freezeInputType, "FreezePositionSrc"));
        }

        /// <summary>
        /// Tells bindings to read all three parameter properties again. This is useful after
        /// Initialise, since the private setters raise no change notifications themselves.
        /// </summary>
        internal void RefreshParameters()
        {
            RaisePropertyChanged(() => FreezeTriggerSourceParameter);
            RaisePropertyChanged(() => FreezeModeParameter);
            RaisePropertyChanged(() => FreezePositionSourceParameter);
        }
    }
}
