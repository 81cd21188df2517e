/*
 * Provides the induction-motor version of the motor setup page by giving the shared base class two
 * things: a delegate that reads the induction motor catalogue, and a parameter panel that is
 * already built. The panel is assembled from parameter models made for MotorInductionField. The
 * pole-count parameter then gets a unit symbol, and AutoMapper maps the result into the view model
 * the page edits. Catalogue entries are turned one by one into MotorInductionViewModel instances,
 * which the base lists, filters and copies into the panel when one is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using RENLEZA.Motors;
using RENLEZA.Motors.DataModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public sealed class MotorInductionSetupViewModel : MotorTypeSetupViewModelBase<MotorInductionViewModel>, IMotorSetupViewModel<MotorInductionViewModel>
    {
        /// <summary>
        /// The panel is built before the base constructor runs, because it is passed as a base
        /// argument; the catalogue delegate is invoked later, by the base constructor itself.
        /// </summary>
        public MotorInductionSetupViewModel(
            IParameterModelFactory parameterModelFactory,
            IParameterContentModelFactory parameterContentModelFactory,
            IMapper mapper,
            IContextHelpService contextHelpService
        ) : base(
            contextHelpService,
            GetSourceMotors,
            CreateInductionParameterContentViewModel(
                parameterModelFactory,
                parameterContentModelFactory,
                mapper
            )
        )
        {
        }


        /// <summary>
        /// Static because it runs inside the base-constructor call, before the instance exists. The
        /// unit symbol is changed on the content model before mapping, so mapping reads the updated
        /// parameter.
        /// </summary>
        private static IParameterContentViewModel CreateInductionParameterContentViewModel(
            IParameterModelFactory parameterModelFactory,
            IParameterContentModelFactory parameterContentModelFactory,
            IMapper mapper
        )
        {
            Shared.Models.Content.IParameterContentModel parameterContentModel = GetParameterContentModel<MotorInductionField>(parameterModelFactory, parameterContentModelFactory);

            foreach (SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel parameterModel in parameterContentModel.Parameters)
            {
                if (parameterModel.Name == nameof(MotorViewModelBase.NumberOfMotorPoles))
                {
                    parameterModel.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
                }
            }

            return GetParameterContentViewModel(() => parameterContentModel, mapper);
        }

        /// <summary>
        /// Poles is stored as given, and the base halves NumberOfMotorPoles when loading it into
        /// the panel, so a catalogue value of 4 appears as 2.
        /// </summary>
        private static MotorInductionViewModel CreateMotorInductionViewModel(MotorInduction motor) =>
            new MotorInductionViewModel
            {
                RatedCurrent = motor.Current.Nominal,
                NumberOfMotorPoles = motor.Poles,
                RatedSpeed = motor.Speed,
                RatedVoltage = motor.Voltage,
                RatedFrequency = motor.Frequency,
                RatedPowerFactor = motor.PowerFactor,
                Model = motor.Model,
                Power = motor.Power
            };

        private static List<MotorInductionViewModel> GetSourceMotors()
        {
            // A new repository is created on each call; the base calls this once, in its
            // constructor.
            IMotorRepository motorRepository = new MotorRepository();

            IEnumerable<MotorInductionViewModel> results = motorRepository.GetInductionMotors().Select(CreateMotorInductionViewModel);

            return results.ToList();
        }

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
