/*
 * Provides the servo-motor version of the motor setup page, built the same way as the induction
 * setup: the base gets a delegate that reads the servo catalogue and a parameter panel built for
 * MotorServoField. Before AutoMapper maps the panel, three parameters are adjusted by name: the Kt
 * and Ke parameters get resource captions, and the pole count gets its unit symbol. Each catalogue
 * servo becomes a MotorServoViewModel, with Kt placed on TorquePerAmpRfcs and ThermalTC on
 * MotorThermalTimeConstant1, and the base later copies these into the matching panel parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using RENLEZA.Motors;
using RENLEZA.Motors.DataModels;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public sealed class MotorServoSetupViewModel : MotorTypeSetupViewModelBase<MotorServoViewModel>, IMotorSetupViewModel<MotorServoViewModel>
    {
        public MotorServoSetupViewModel(
            IParameterModelFactory parameterModelFactory,
            IParameterContentModelFactory parameterContentModelFactory,
            IMapper mapper,
            IContextHelpService contextHelpService
        ) : base(
            contextHelpService,
            GetSourceMotors,
            CreateServoParameterContentViewModel(
                parameterModelFactory,
                parameterContentModelFactory,
                mapper
            )
        )
        {
        }

        private static IParameterContentViewModel CreateServoParameterContentViewModel(
            IParameterModelFactory parameterModelFactory,
            IParameterContentModelFactory parameterContentModelFactory,
            IMapper mapper
        )
        {
            Shared.Models.Content.IParameterContentModel parameterContentModel = GetParameterContentModel<MotorServoField>(parameterModelFactory, parameterContentModelFactory);

            foreach (SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel parameterModel in parameterContentModel.Parameters)
            {
                string name = parameterModel.Name;

                // Names are compared with nameof against MotorServoViewModel properties, so only a
                // parameter whose Name equals one of those property names is changed; any other
                // parameter keeps the caption and unit the factory gave it.
                switch (name)
                {
                    case nameof(MotorServoViewModel.TorquePerAmpRfcs):
                        parameterModel.Caption = Resources.ParameterCaption_Torque_Per_Amp_Kt;
                        break;
                    case nameof(MotorServoViewModel.Ke):
                        parameterModel.Caption = Resources.ParameterCaption_Volts_Per_1000rpm_Ke;
                        break;
                    case nameof(MotorServoViewModel.NumberOfMotorPoles):
                        parameterModel.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
                        break;
                }
            }

            return GetParameterContentViewModel(() => parameterContentModel, mapper);
        }

        /// <summary>
        /// Values reach the panel only through properties whose names match parameter names, so the
        /// catalogue's Kt is stored under TorquePerAmpRfcs, the same name the caption switch above
        /// uses.
        /// </summary>
        private static MotorServoViewModel CreateMotorServoViewModel(MotorServo motor) =>
            new MotorServoViewModel
            {
                RatedCurrent = motor.Current.Nominal,
                Ke = motor.Ke,
                TorquePerAmpRfcs = motor.Kt,
                NumberOfMotorPoles = motor.Poles,
                RatedSpeed = motor.Speed,
                MotorThermalTimeConstant1 = motor.ThermalTC,
                RatedVoltage = motor.Voltage,
                Model = motor.Model,
                Power = motor.Power
            };
        /// <summary>
        /// Builds a fresh repository on each call and turns the projection into a list, so the base
        /// gets a fixed snapshot it can filter again and again.
        /// </summary>
        private static List<MotorServoViewModel> GetSourceMotors()
        {
            IMotorRepository motorRepository = new MotorRepository();
            IEnumerable<MotorServoViewModel> results = motorRepository.GetServoMotors().Select(CreateMotorServoViewModel);

            return results.ToList();
        }

        /// <summary>
        /// Turns the factory's models for enum type T into a list before the content factory wraps
        /// them.
        /// </summary>
        private static Shared.Models.Content.IParameterContentModel GetParameterContentModel<T>(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory) where T : Enum
        {
            List<SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel> parameterModels = parameterModelFactory.Build<T>().ToList();
            return parameterContentModelFactory.Build(parameterModels);
        }

        private static IParameterContentViewModel GetParameterContentViewModel(Func<Shared.Models.Content.IParameterContentModel> func, IMapper mapper)
        {
            var model = func.Invoke();
            IParameterContentViewModel result = mapper.Map<IParameterContentViewModel>(model);
            return result;
        }
    }
}
