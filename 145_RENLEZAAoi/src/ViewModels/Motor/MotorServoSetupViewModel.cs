/*
 * Builds the setup screen for servo motors. It builds parameters from the MotorServoField enum and
 * gives the Kt and Ke parameters servo-specific captions. It sets the pole parameter's unit
 * symbol, then maps the result with AutoMapper for the shared base class. The base also receives a
 * loader that turns each repository servo motor into a MotorServoViewModel.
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
    public sealed class MotorServoSetupViewModel : MotorTypeSetupViewModelBase<MotorServoViewModel>,
        IMotorSetupViewModel<MotorServoViewModel>
    {
        public MotorServoSetupViewModel(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper, IContextHelpService contextHelpService)
        : base(contextHelpService, GetSourceMotors, CreateServoParameterContentViewModel(parameterModelFactory, parameterContentModelFactory, mapper))
        {
        }

        /// <summary>
        /// The switch keys on property names so the base class can later copy values into
        /// parameters whose Name matches.
        /// </summary>
        private static IParameterContentViewModel CreateServoParameterContentViewModel(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper)
        {
            IParameterContentModel servo = GetParameterContentModel<MotorServoField>(parameterModelFactory, parameterContentModelFactory);
            foreach (IParameterModel model in servo.Parameters)
            {
                switch (model.Name)
                {
                    // The Kt property is named TorquePerAmpRfcs, but here it gets the
                    // torque-per-amp caption.
                    case nameof(MotorServoViewModel.TorquePerAmpRfcs):
                        model.Caption = Resources.ParameterCaption_Torque_Per_Amp_Kt;
                        break;
                    case nameof(MotorServoViewModel.Ke):
                        model.Caption = Resources.ParameterCaption_Volts_Per_1000rpm_Ke;
                        break;
                    case nameof(MotorServoViewModel.NumberOfMotorPoles):
                        model.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
                        break;
                }
            }
            return GetParameterContentViewModel(() => servo, mapper);
        }

        /// <summary>
        /// The catalogue's Kt value goes into TorquePerAmpRfcs and ThermalTC into
        /// MotorThermalTimeConstant1. Because the base copies by property name, these names must
        /// match the parameter names.
        /// </summary>
        private static MotorServoViewModel CreateMotorServoViewModel(MotorServo motor)
        {
            return new MotorServoViewModel
            {
                RatedCurrent = motor.Current.Nominal,
                Ke = motor.Ke,
                TorquePerAmpRfcs = motor.Kt,
                NumberOfMotorPoles = (int)motor.Poles,
                RatedSpeed = motor.Speed,
                MotorThermalTimeConstant1 = motor.ThermalTC,
                RatedVoltage = motor.Voltage,
                Model = motor.Model,
                Power = motor.Power
            };
        }

        /// <summary>
        /// A new repository is created per call; the base invokes the delegate once to fill its
        /// fixed motor list.
        /// </summary>
        private static List<MotorServoViewModel> GetSourceMotors()
        {
            return new MotorRepository().GetServoMotors().Select(CreateMotorServoViewModel).ToList();
        }

        private static IParameterContentModel GetParameterContentModel<T>(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory) where T : Enum
        {
            // The factory output is materialised before the content model is built from it.
            List<IParameterModel> buildModels = parameterModelFactory.Build<T>().ToList();
            return parameterContentModelFactory.Build(buildModels);
        }

        private static IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func, IMapper mapper)
        {
            IParameterContentModel content = func();
            return mapper.Map<IParameterContentViewModel>(content);
        }
    }
}
