/*
 * Backs the RPM setup page with two parameter groups, speed detection and catch motor, built once
 * in the constructor. Each group is made the same way: the parameter factory builds models for an
 * enum's fields, the content factory wraps them, and AutoMapper maps the result to a view model.
 * After that, the page only exposes the two groups through notifying properties.
 */
using System.Linq;
using AutoMapper;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    public sealed class RpmPageViewModel : PageViewModelBase
    {
        private IParameterContentViewModel _catchMotorModel;        
        private IParameterContentViewModel _speedDetectionModel;

        public RpmPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory) : base(aggregateService)
        {
            // The field enum passed as T decides which parameters each group contains.
            SpeedDetectionModel = CreateParameterContentViewModel<RpmSetupViewSpeedDetectionField>(parameterModelFactory, parameterContentModelFactory, mapper);
            CatchMotorModel = CreateParameterContentViewModel<RpmSetupViewCatchMotorField>(parameterModelFactory, parameterContentModelFactory, mapper);
        }

        public IParameterContentViewModel CatchMotorModel
        {
            get { return _catchMotorModel; }
            set { SetProperty(ref _catchMotorModel, value); }
        }

        public IParameterContentViewModel SpeedDetectionModel
        {
            get { return _speedDetectionModel; }
            set { SetProperty(ref _speedDetectionModel, value); }
        }

        /// <summary>
        /// Materializes the factory output with ToList before building content, so the content
        /// factory receives a finished list.
        /// </summary>
        private static IParameterContentViewModel CreateParameterContentViewModel<T>(
            IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper) where T : System.Enum
        {
            var parameterModels = parameterModelFactory.Build<T>().ToList();
            var parameterContentModel = parameterContentModelFactory.Build(parameterModels);
            return mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
