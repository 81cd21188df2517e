/*
 * Base for the cyclic data pages that show which device parameters are mapped for the input or
 * output direction. The device comes from the primary option module selector: it is captured at
 * construction and replaced whenever the selection changes, and each time Initialize follows. A
 * missing device is reported through the error service under one key, which the page's error
 * display watches and which is re-checked on every activation. Parameter rows get a caption naming
 * the parameter that their numeric value points at.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using AutoMapper;
    using FenveZa.Connect.Extensions;
    using FenveZa.Parameters;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.Content;

    public abstract partial class CyclicDataPageViewModelBase : PageViewModelBase
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IErrorService _errorService;
        private readonly IDataRepository _dataRepository;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Set to MissingSelectedEthernetDevice; the same key drives both Validate and the error
        /// display created in the constructor.
        /// </summary>
        private readonly ErrorServiceKey _errorServiceKey;
        /// <summary>
        /// Null when no primary option module is selected or it has no slot device; CreateModel
        /// needs it to be non-null.
        /// </summary>
        private IConnectDevice _selectedEthernetDevice;
        private IParameterContentViewModel _editingParametersModel;

        protected CyclicDataPageViewModelBase(IPageViewModelAggregateService aggregateService, IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory, IAxisConfiguration axisConfiguration, IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IErrorService errorService, IDataRepository dataRepository, IErrorDisplayViewModelFactory errorDisplayViewModelFactory) : base(aggregateService)
        {
            this._connectDevice = aggregateService.ConnectDevice;
            this._parameterModelFactory = parameterModelFactory;
            this._mapper = mapper;
            this._parameterContentModelFactory = parameterContentModelFactory;
            this._axisConfiguration = axisConfiguration;
            this._errorService = errorService;
            this._dataRepository = dataRepository;
            this.NonEditingParametersModel = new ObservableCollection<CyclicDataModel>();

            this._errorServiceKey = ErrorServiceKey.MissingSelectedEthernetDevice;
            this.ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // The display is bound to the key before any error is raised, and starts at level
            // None.
            this.ErrorDisplayViewModel.Initialize(this._errorServiceKey, null, ErrorLevel.None);

            // A null module, slot or device anywhere in the chain leaves the device null instead
            // of throwing.
            this._selectedEthernetDevice = primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            primaryOptionModuleSelectorService.SelectedPrimaryOptionModuleChanged += this.SelectedPrimaryOptionModuleChanged;

            this.Initialize();
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Re-checks the device on every activation, so the error appears or clears to match
            // the current selection.
            this.Validate();
        }

        public IParameterContentViewModel EditingParametersModel
        {
            get
            {
                return this._editingParametersModel;
            }

            set
            {
                this.SetProperty(ref this._editingParametersModel, value);
            }
        }

        public ObservableCollection<CyclicDataModel> NonEditingParametersModel { get; }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public string HelpId => this.IsInput ? "Input" : "Output";

        protected abstract bool IsInput { get; }

        public abstract string SummaryTitle { get; }

        public abstract string TextConfigurableTitle { get; }

        public abstract string TextNoneEditableTitle { get; }

        public void Validate()
        {
            if (this._selectedEthernetDevice == null)
            {
                this._errorService.Add(this._errorServiceKey, new ErrorMessageModel(Resources.ErrorCyclicData, string.Empty, ErrorLevel.Error));
            }
            else
            {
                this._errorService.Remove(this._errorServiceKey);
            }
        }

        private void SetupUpdatingPointedParametersCaption(IParameterContentModel parametersModel)
        {
            if (parametersModel?.Parameters == null)
            {
                return;
            }

            foreach (var model in parametersModel.Parameters)
            {
                // Each parameter row hides its numeric spinner and gets a handler so that its
                // pointed caption follows its value.
                model.DisplayNumericSpinner = false;

                model.PropertyChanged += new PropertyChangedEventHandler((sender, e) =>
                {
                    // Only changes to Value, matched case-insensitively, update the caption; null
                    // event args also force an update.
                    if (e != null && !e.PropertyName.Equals(nameof(model.Value), StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    this.SetPointedParameterCaption(model);
                });

                // Sets the caption once straight away, because the handler only fires on later
                // changes.
                this.SetPointedParameterCaption(model);
            }
        }

        private string GetParameterCaption(int parameterNumber)
        {
            // Zero means no parameter is pointed at, so it shows Unassigned; a non-zero number for
            // which FindParameter finds nothing shows Invalid.
            if (parameterNumber == 0)
            {
                return Resources.Unassigned;
            }

            return this.FindParameter(parameterNumber)?.Caption ?? Resources.Invalid;
        }

        private void SetPointedParameterCaption(IParameterModel parameterModel)
        {
            if (parameterModel == null)
            {
                return;
            }

            parameterModel.PointedParameterCaption = this.GetParameterCaption(parameterModel.Value.AsInt);
        }

        private void SelectedPrimaryOptionModuleChanged(object sender, RENLEZA.Aoi.Events.SelectedPrimaryOptionModuleChangedEventArgs e)
        {
            // Only a module selected as primary supplies the device; deselecting it clears the
            // device. In both cases the page is initialized again.
            this._selectedEthernetDevice = e.ChangedItem.IsSelectedAsPrimary ? e.ChangedItem?.Slot?.Device : null;

            this.Initialize();
        }

        /// <summary>
        /// Keeps only the maps for the axis configuration's current control type whose direction
        /// matches this page.
        /// </summary>
        private bool CheckMap(ControlTypeCyclicParameterMap x) => x.ControlType == this._axisConfiguration.CurrentControlType && x.IsInput == this.IsInput;

        private CyclicDataModel CreateModel(ControlTypeCyclicParameterMap x)
        {
            // A map naming a parameter the device does not have yields null instead of a row.
            var parameter = this._selectedEthernetDevice.Parameter(x.ParameterName);
            if (parameter == null)
            {
                return null;
            }

            // The row's value is the parameter value formatted against its own parameter, and its
            // pointed caption is resolved from the same value read as an integer.
            return new CyclicDataModel
            {
                Name = parameter.Caption,
                Value = parameter.Value.ToString(parameter),
                MappingNumber = x.MapNumber,
                PointedParameterCaption = this.GetParameterCaption(parameter.Value.AsInt)
            };
        }
    }
}
