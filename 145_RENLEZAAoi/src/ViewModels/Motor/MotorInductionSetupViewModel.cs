/*
 * Builds the setup screen for induction motors. It makes a parameter content model from the
 * MotorInductionField enum through the two factories and changes the pole parameter's unit symbol.
 * It then maps the model to a view model with AutoMapper and passes that to the shared base class.
 * It also gives the base a loader that reads induction motors from MotorRepository and turns each
 * one into a MotorInductionViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using FenveZa.Parameters;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.MotorSetupTab;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Motors;
using RENLEZA.Motors.DataModels;

namespace RENLEZA.Aoi.ViewModels.Motor
{
    public sealed class MotorInductionSetupViewModel : MotorTypeSetupViewModelBase<MotorInductionViewModel>,
        IMotorSetupViewModel<MotorInductionViewModel>
    {
        /// <summary>
        /// The helpers are static because they run inside the base constructor's argument list,
        /// before this instance exists.
        /// </summary>
        public MotorInductionSetupViewModel(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper, IContextHelpService contextHelpService)
        : base(contextHelpService, GetSourceMotors, CreateInductionParameterContentViewModel(parameterModelFactory, parameterContentModelFactory, mapper))
        {
        }

        /// <summary>
        /// Builds the one parameter content view model that the base later fills from whichever
        /// motor is selected.
        /// </summary>
        private static IParameterContentViewModel CreateInductionParameterContentViewModel(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper)
        {
            IParameterContentModel induction = GetParameterContentModel<MotorInductionField>(parameterModelFactory, parameterContentModelFactory);
            foreach (IParameterModel model in induction.Parameters)
            {
                // This matches on the property name because the base copies motor values into
                // parameters by that same name.
                if (model.Name == nameof(MotorInductionViewModel.NumberOfMotorPoles))
                {
                    model.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
                }
            }
            return GetParameterContentViewModel(() => induction, mapper);
        }

        private static MotorInductionViewModel CreateMotorInductionViewModel(MotorInduction motor)
        {
            // Poles is cast to int, then stored in a decimal property. The rated current comes
            // from the nominal value of motor.Current.
            return new MotorInductionViewModel
            {
                RatedCurrent = motor.Current.Nominal,
                NumberOfMotorPoles = (int)motor.Poles,
                RatedSpeed = motor.Speed,
                RatedVoltage = motor.Voltage,
                RatedFrequency = motor.Frequency,
                RatedPowerFactor = motor.PowerFactor,
                Model = motor.Model,
                Power = motor.Power
            };
        }

        /// <summary>
        /// A new repository is created per call; the base calls this delegate once, in its
        /// constructor.
        /// </summary>
        private static List<MotorInductionViewModel> GetSourceMotors()
        {
            return new MotorRepository().GetInductionMotors().Select(CreateMotorInductionViewModel).ToList();
        }

        private static IParameterContentModel GetParameterContentModel<T>(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory) where T : Enum
        {
            // The built parameters are materialised into a list before the content model is made
            // from them.
            List<IParameterModel> buildModels = parameterModelFactory.Build<T>().ToList();
            return parameterContentModelFactory.Build(buildModels);
        }

        private static IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func, IMapper mapper)
        {
            IParameterContentModel content = func();
            // Runs the supplier, then maps the resulting model to the view-model interface.
            return mapper.Map<IParameterContentViewModel>(content);
        }
    }
}
