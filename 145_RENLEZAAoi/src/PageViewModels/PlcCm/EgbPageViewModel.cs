/*
 * Builds the Egb setup page from parameter groups keyed by enum types. Each group is made by the
 * parameter model factory, wrapped by the content model factory and mapped to a view model with
 * AutoMapper. The locking speed band group is built first and rebuilt on every activation; if it
 * has no parameters, an error is raised and the constructor stops. Otherwise the constructor adds
 * the locking position band, the rigid and non-rigid diagrams, the master ratio selection, and a
 * master invert parameter recast as a yes/no enum.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AutoMapper;
    using FenveZa.Common;
    using FenveZa.Common.Utils;
    using FenveZa.Parameters;
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Fields.PlcCm;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Services;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Settings;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.Content;
    using RENLEZA.Aoi.ViewModels.Parameter;

    public sealed class EgbPageViewModel : PageViewModelBase
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IErrorService _errorService;
        /// <summary>
        /// Set once to EgbLockingSpeedBandParameter; the error display and
        /// InitializeSpeedBandParameter both use it.
        /// </summary>
        private readonly ErrorServiceKey _errorServiceKey;

        public EgbPageViewModel(IPageViewModelAggregateService aggregateService, IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory, ISystemUnitSetting systemUnitSetting, IErrorService errorService, IErrorDisplayViewModelFactory errorDisplayViewModelFactory) : base(aggregateService)
        {
            {
                this.SystemUnitSetting = systemUnitSetting;
                this._parameterModelFactory = parameterModelFactory;
                this._mapper = mapper;
                this._parameterContentModelFactory = parameterContentModelFactory;
                this._errorService = errorService;

                this._errorServiceKey = ErrorServiceKey.EgbLockingSpeedBandParameter;
                this.ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
                this.ErrorDisplayViewModel.Initialize(this._errorServiceKey, null, ErrorLevel.None);

                this.InitializeSpeedBandParameter();

                // If the error service reports an error for this key, construction ends here. The
                // get-only properties below are then never assigned and stay null, because later
                // activations rebuild only the speed band.
                if (this._errorService.HasError(this._errorServiceKey))
                {
                    return;
                }

                var lockingPositionBandModel = this.GetParameterContentModel<EgbSetupViewLockingPositionBandField>();
                if (lockingPositionBandModel.Parameters.Any())
                {
                    // Only the first parameter of the group gets the user-units symbol; an empty
                    // group is left unchanged.
                    lockingPositionBandModel.Parameters.First().UnitSymbol = Resources.UnitsConfigUserUnits;
                }

                // The model is built once above, so its edited unit symbol carries into the mapped
                // view model.
                this.LockingPositionBandParameters = this.GetParameterContentViewModel(() => lockingPositionBandModel);

                this.ImageContentModelRigid = this.CreateImageContentViewModel(true);
                this.ImageContentModelNonRigid = this.CreateImageContentViewModel(false);

                // Here the builder method itself is passed, so the content model is built inside
                // GetParameterContentViewModel.
                this.EgbMasterRatioSelectionParameters = this.GetParameterContentViewModel(this.GetParameterContentModel<EgbSetupViewAmcMasterRatioSelectionField>);

                var masterInvertModels = this.GetParameterContentModel<EgbSetupViewAmcMasterInvert>();
                // If the group lacks the invert parameter, nothing is overridden and the group is
                // mapped unchanged.
                var masterInvert = masterInvertModels.Parameters.GetParameter(EgbSetupViewAmcMasterInvert.AmcMasterInvert);
                if (masterInvert != null)
                {
                    masterInvert.Caption = Resources.EgbAmcMasterInvertCaption;
                    // Replaces the parameter's own value captions so that 0 shows as No and 1 as
                    // Yes, then forces its type to Enum.
                    var newMnemonicList = new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(0, Resources.No),
                        new NullableKeyValuePair<long, string>(1, Resources.Yes)
                    };

                    masterInvert.OverrideMnemonicCaptionList(newMnemonicList);
                    masterInvert.OverrideType(ParameterType.Enum);
                }

                this.EgbMasterInvertParameters = this.GetParameterContentViewModel(() => masterInvertModels);
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Rebuilds the speed band so that the group and its error are re-evaluated each time
            // the page is shown.
            this.InitializeSpeedBandParameter();
        }

        public IImageContentViewModel ImageContentModelRigid { get; }

        public IImageContentViewModel ImageContentModelNonRigid { get; }

        public IParameterContentViewModel LockingPositionBandParameters { get; }

        public IParameterContentViewModel LockingSpeedBandParameters { get; private set; }

        public IParameterContentViewModel EgbMasterRatioSelectionParameters { get; }

        public IParameterContentViewModel EgbMasterInvertParameters { get; }

        public ISystemUnitSetting SystemUnitSetting { get; }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        private void InitializeSpeedBandParameter()
        {
            var lockSpeedBandModel = this.GetParameterContentModel<EgbSetupViewLockingSpeedBandField>();
            if (lockSpeedBandModel.Parameters.Any())
            {
                // The first speed band parameter is shown in user units per millisecond.
                lockSpeedBandModel.Parameters.First().UnitSymbol = Resources.UnitsConfigUserUnitsPerMilliSecond;
            }

            this.LockingSpeedBandParameters = this.GetParameterContentViewModel(() => lockSpeedBandModel);
            // The property is replaced rather than changed in place, so bound views need this
            // notification to pick up the new object.
            this.RaisePropertyChanged(nameof(this.LockingSpeedBandParameters));

            // An empty group adds the gearbox-ratio error under this key and a non-empty one
            // removes it, so a later activation can clear an earlier error.
            if (this.LockingSpeedBandParameters.Parameters.Any())
            {
                this._errorService.Remove(this._errorServiceKey);
            }
            else
            {
                this._errorService.Add(this._errorServiceKey, new ErrorMessageModel(Resources.ErrorGearboxRatio, null, ErrorLevel.Error));
            }
        }

        /// <summary>
        /// For example, true loads /Assets/EgbDiagramRigid.png with the rigid lock legend, and
        /// false loads /Assets/EgbDiagramNonRigid.png with the non-rigid legend.
        /// </summary>
        private IImageContentViewModel CreateImageContentViewModel(bool isRigidLock) => new ImageContentViewModel.Builder()
        {
            ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(@"/Assets/EgbDiagram" + (isRigidLock ? "Rigid" : "NonRigid") + ".png")),
            ImageLegend = isRigidLock ? Resources.EgbSetupViewRigidLockTitle : Resources.EgbSetupViewNonRigidTitle
        }.Build();

        private IParameterContentModel GetParameterContentModel<T>() where T : Enum
        {
            // ToList reads the factory's parameters once; they are then passed on with empty
            // strings and a null last argument.
            var parameters = this._parameterModelFactory.Build<T>().ToList();
            return this._parameterContentModelFactory.Build(parameters, string.Empty, string.Empty, null);
        }

        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func();
            return this._mapper.Map<IParameterContentViewModel>(model);
        }
    }
}
