/*
 * Builds the electronic gearbox page from parameter groups: each section's field enum is turned
 * into parameter models, wrapped in a content model and mapped to a view model. The speed band is
 * built first and checked through the error service under one key; only when it has parameters
 * does the constructor go on to the position band, the rigid and non-rigid images, master ratio
 * selection and master invert. The speed band is rebuilt on every activation, while the other
 * sections are built once in the constructor.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using AutoMapper;
    using FenveZa.Common.Utils;
    using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
    using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Models;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.Settings;
    using FenveZa.GuidedSetup.Shared.ViewModels;
    using FenveZa.GuidedSetup.Shared.ViewModels.Content;
    using FenveZa.Parameters;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using Enum = System.Enum;
    using SharedResources = FenveZa.GuidedSetup.Shared.Properties.Resources;

    /// <summary>
    /// Electronic gearbox page: locking bands, master ratio selection and master invert. Without a
    /// locking speed band the page shows an error and builds no other section.
    /// </summary>
    public sealed class EgbPageViewModel : PageViewModelBase
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IErrorService _errorService;
        private readonly ErrorServiceKey _errorServiceKey;

        public EgbPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory,
            ISystemUnitSetting systemUnitSetting,
            IErrorService errorService,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory)
            : base(aggregateService)
        {
            SystemUnitSetting = systemUnitSetting;
            _parameterModelFactory = parameterModelFactory;
            _mapper = mapper;
            _parameterContentModelFactory = parameterContentModelFactory;
            _errorService = errorService;

            // One key serves both the error display and the error service, so the display shows
            // exactly the error this page adds and removes.
            _errorServiceKey = ErrorServiceKey.EgbLockingSpeedBandParameter;
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // The display starts with no message and no level; the speed band check that follows
            // is what may add the error.
            ErrorDisplayViewModel.Initialize(_errorServiceKey, null, ErrorLevel.None);

            InitializeSpeedBandParameter();
            // After an early return, the position band, images and master sections stay null for
            // this instance, even if a later activation clears the error.
            if (_errorService.HasError(_errorServiceKey))
            {
                return;
            }

            var lockingPositionBandModel = GetParameterContentModel<EgbSetupViewLockingPositionBandField>();
            // Only the first parameter of the group gets the user units symbol; an empty group is
            // mapped unchanged.
            if (lockingPositionBandModel.Parameters.Any())
            {
                lockingPositionBandModel.Parameters.First().UnitSymbol = Resources.UnitsConfigUserUnits;
            }

            LockingPositionBandParameters = _mapper.Map<IParameterContentViewModel>(lockingPositionBandModel);

            ImageContentModelRigid = CreateImageContentViewModel(true);
            ImageContentModelNonRigid = CreateImageContentViewModel(false);

            EgbMasterRatioSelectionParameters = _mapper.Map<IParameterContentViewModel>(GetParameterContentModel<EgbSetupViewAmcMasterRatioSelectionField>());

            var masterInvertModels = GetParameterContentModel<EgbSetupViewAmcMasterInvert>();
            // If no master invert parameter is found, the block below is skipped and the group is
            // mapped as built.
            var masterInvert = masterInvertModels.Parameters.GetParameter(EgbSetupViewAmcMasterInvert.AmcMasterInvert);
            if (masterInvert != null)
            {
                // Shown as a choice of No (0) and Yes (1).
                masterInvert.Caption = Resources.EgbAmcMasterInvertCaption;
                masterInvert.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                {
                    new(0, SharedResources.No),
                    new(1, SharedResources.Yes)
                });
                // The type is overridden after the caption list is set, so the parameter is
                // treated as an enum with exactly those two entries.
                masterInvert.OverrideType(ParameterType.Enum);
            }

            // Mapping comes after the caption and type changes, so the view model gets the altered
            // parameter.
            EgbMasterInvertParameters = _mapper.Map<IParameterContentViewModel>(masterInvertModels);
        }

        public IImageContentViewModel ImageContentModelRigid { get; }

        public IImageContentViewModel ImageContentModelNonRigid { get; }

        public IParameterContentViewModel LockingPositionBandParameters { get; }

        /// <summary>
        /// The setter is private but open because each activation replaces this view model.
        /// </summary>
        public IParameterContentViewModel LockingSpeedBandParameters { get; private set; }

        public IParameterContentViewModel EgbMasterRatioSelectionParameters { get; }

        public IParameterContentViewModel EgbMasterInvertParameters { get; }

        public ISystemUnitSetting SystemUnitSetting { get; }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public override void OnActivated()
        {
            base.OnActivated();
            // The speed band and its error follow the device as it is when the page is shown.
            InitializeSpeedBandParameter();
        }

        /// <summary>
        /// Builds the speed band content, gives its first parameter the user units per millisecond
        /// symbol, publishes it, then sets or clears the page error: an empty group adds
        /// ErrorGearboxRatio at Error level, a non-empty one removes it.
        /// </summary>
        private void InitializeSpeedBandParameter()
        {
            var lockSpeedBandModel = GetParameterContentModel<EgbSetupViewLockingSpeedBandField>();
            if (lockSpeedBandModel.Parameters.Any())
            {
                lockSpeedBandModel.Parameters.First().UnitSymbol = Resources.UnitsConfigUserUnitsPerMilliSecond;
            }

            LockingSpeedBandParameters = _mapper.Map<IParameterContentViewModel>(lockSpeedBandModel);
            // An explicit notification is needed because the property setter raises none, and the
            // view must pick up the instance replaced on activation.
            RaisePropertyChanged(nameof(LockingSpeedBandParameters));

            if (lockSpeedBandModel.Parameters.Any())
            {
                _errorService.Remove(_errorServiceKey);
            }
            else
            {
                _errorService.Add(_errorServiceKey, new[] { new ErrorMessageModel(Resources.ErrorGearboxRatio, null, ErrorLevel.Error) });
            }
        }

        /// <summary>
        /// E.g. true gives "/Assets/EgbDiagramRigid.png" with the rigid lock title; false gives
        /// "/Assets/EgbDiagramNonRigid.png" with the non-rigid title.
        /// </summary>
        private static IImageContentViewModel CreateImageContentViewModel(bool isRigidLock) => new ImageContentViewModel.Builder
        {
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/EgbDiagram" + (isRigidLock ? "Rigid" : "NonRigid") + ".png")),
            ImageLegend = isRigidLock ? Resources.EgbSetupViewRigidLockTitle : Resources.EgbSetupViewNonRigidTitle
        }.Build();

        /// <summary>
        /// T names the parameters of one page section; the built models are materialised into a
        /// list once and wrapped with two empty strings and null for the remaining argument.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>() where T : Enum
        {
            var parameters = _parameterModelFactory.Build<T>().ToList();
            return _parameterContentModelFactory.Build(parameters, string.Empty, string.Empty, null);
        }
    }
}
