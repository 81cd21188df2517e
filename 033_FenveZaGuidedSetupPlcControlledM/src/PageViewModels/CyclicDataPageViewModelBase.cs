/*
 * Holds the state and behaviour shared by the cyclic data input and output pages. The constructor
 * stores its services and creates an error display keyed to a missing selected Ethernet device. It
 * then takes the device of the current primary option module and calls Initialize, which runs
 * again on slot changes and on primary module changes. Obsalia looks at an Extras file, the
 * control type, the PLC type and a slot scan to decide what to write to parameters (21, 29) and
 * (22, 29) and which title format to store. Parameter models given to
 * SetupUpdatingPointedParametersCaption show the caption of the parameter whose number they hold.
 */
using AutoMapper;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Connect.Extensions;
using SlotChangedEventArgs = FenveZa.Connect.Extensions.SlotChangedEventArgs;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;

public abstract partial class CyclicDataPageViewModelBase : PageViewModelBase
{
    private readonly IParameterModelFactory _parameterModelFactory;
    private readonly IMapper _mapper;
    private readonly IParameterContentModelFactory _parameterContentModelFactory;
    private readonly IAxisConfiguration _axisConfiguration;
    private readonly IErrorService _errorService;
    private readonly IControlTypeMapDataRepository _dataRepository;
    private readonly IConnectDevice _connectDevice;
    private readonly ErrorServiceKey _errorServiceKey;
    /// <summary>
    /// Device of the selected primary option module; it is null when none is selected or when the
    /// changed module was deselected.
    /// </summary>
    private IConnectDevice? _selectedEthernetDevice;
    private IParameterContentViewModel? _editingParametersModel;
    private bool _obsaliaCustomFileExists;
    private bool _obsaliaCustomTargetSuitable;
    private bool _safetyModuleFitted;
    /// <summary>
    /// Number of the last slot whose device matched classifier 66036 in Obsalia; 0 means none was
    /// found, and only the SlotChanged handler resets it.
    /// </summary>
    private int _slot;
    /// <summary>
    /// Format string that the derived pages fill with input or output wording; it stays empty until
    /// Obsalia assigns one of its resource titles.
    /// </summary>
    public string TextConfigurableWithCustomName = string.Empty;

    protected CyclicDataPageViewModelBase(IPageViewModelAggregateService aggregateService,
        IParameterModelFactory parameterModelFactory,
        IMapper mapper,
        IParameterContentModelFactory parameterContentModelFactory,
        IAxisConfiguration axisConfiguration,
        IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
        IErrorService errorService,
        IControlTypeMapDataRepository dataRepository,
        IErrorDisplayViewModelFactory errorDisplayViewModelFactory)
        : base(aggregateService)
    {
        _connectDevice = aggregateService.ConnectDevice;
        _parameterModelFactory = parameterModelFactory;
        _mapper = mapper;
        _parameterContentModelFactory = parameterContentModelFactory;
        _axisConfiguration = axisConfiguration;
        _errorService = errorService;
        _dataRepository = dataRepository;
        NonEditingParametersModel = new ObservableCollection<CyclicDataModel>();
        _errorServiceKey = ErrorServiceKey.MissingSelectedEthernetDevice;
        ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
        ErrorDisplayViewModel.Initialize(_errorServiceKey);
        _selectedEthernetDevice = primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
        primaryOptionModuleSelectorService.SelectedPrimaryOptionModuleChanged += SelectedPrimaryOptionModuleChanged;
        Initialize();
    }

    private void Obsalia()
    {
        // Check if custom Ethernet/IP file exists in the Extras folder

        var customFile = Path.Combine(SystemInfo.InstallationPath, "Extras", "PLC Controlled Motion", "Obsalia", "Obsalia.txt");
        // Only the presence of the file is checked; its contents are not read here.
        _obsaliaCustomFileExists = File.Exists(customFile);

        // Check if the chosen control type is suitable for custom Ethernet/IP file

        if ((_axisConfiguration.CurrentControlType == ControlType.PositionShaftControl) ||
            (_axisConfiguration.CurrentControlType == ControlType.SpeedShaftControl) ||
            (_axisConfiguration.CurrentControlType == ControlType.ElectronicGearBox))
        {
            _obsaliaCustomTargetSuitable = true;
        }
        else
        {
            _obsaliaCustomTargetSuitable = false;
        }

        // Search for option modules

        _connectDevice.SlotChanged -= _connectDevice_SlotChanged;
        // Paired with the removal on the previous line, so calling this method repeatedly keeps a
        // single subscription.
        _connectDevice.SlotChanged += _connectDevice_SlotChanged;

        // When several slots match, the last one iterated wins because each match overwrites
        // _slot, and a slot that does not match never clears it.
        foreach (var slot in _connectDevice.UnderlyingDevice.Slots)
        {
            if ((slot.Device != null) && slot.Device.Classifier.IsOneOf(66036))
                _slot = slot.Number;
        }

        // A slot number of 0 counts as no module fitted.
        _safetyModuleFitted = _slot > 0;

        // Check if Rockwell and apply custom file

        var cyclicReferences = _axisConfiguration.CurrentPlcType;

        // The file is present, the control type is suitable and the PLC type matches, so the fixed
        // value goes to (21, 29) and the custom title is used.
        if (_obsaliaCustomFileExists &&
            _obsaliaCustomTargetSuitable &&
            cyclicReferences == PlcType.Rockwell)
        {
            // Obsalia control type with custom file for Rockwell selected

            _selectedEthernetDevice!.Parameter(21, 29).SetValue(18001);
            TextConfigurableWithCustomName = Resources.CyclicDataInputsViewNonEditableTitleObsalia;

            if (_safetyModuleFitted)
            {
                // Only slots 1 to 3 have a value here; a module found in any other slot leaves
                // (22, 29) unchanged.
                switch (_slot)
                {
                    case 1:
                        _selectedEthernetDevice!.Parameter(22, 29).SetValue(15089);
                        break;
                    case 2:
                        _selectedEthernetDevice!.Parameter(22, 29).SetValue(16089);
                        break;
                    case 3:
                        _selectedEthernetDevice!.Parameter(22, 29).SetValue(17089);
                        break;
                }
            }
            else
            {
                // Clear Safety Reference if no safety module fitted

                _selectedEthernetDevice!.Parameter(22, 29).SetValue(0);
            }

            return;
        }

        // Here (21, 29) is always zeroed, but (22, 29) is zeroed only when a module was found, so
        // without a module it keeps its previous value.
        if (_obsaliaCustomFileExists &&
            !_obsaliaCustomTargetSuitable &&
            cyclicReferences == PlcType.Rockwell)
        {
            // Obsalia control types with custom file for Rockwell not selected - therefore clear Cyclic Reference and Safety Reference numbers

            _selectedEthernetDevice!.Parameter(21, 29).SetValue(0);

            if (_safetyModuleFitted)
            {
                _selectedEthernetDevice!.Parameter(22, 29).SetValue(0);
            }

            TextConfigurableWithCustomName = Resources.CyclicDataInputsViewNonEditableTitle;

            return;
        }

        // Reached when the file is missing or the PLC type differs; neither parameter is written,
        // and only the standard title is set.
        TextConfigurableWithCustomName = Resources.CyclicDataInputsViewNonEditableTitle;
    }

    private void _connectDevice_SlotChanged(object? sender, SlotChangedEventArgs e)
    {
        // Cleared first because Obsalia's scan only assigns _slot on a match, so a removed module
        // would otherwise stay recorded.
        _slot = 0;
        Initialize();
    }

    public override void OnActivated()
    {
        base.OnActivated();
        // Runs after the base activation, so validation repeats on every activation.
        Validate();
    }

    public IParameterContentViewModel? EditingParametersModel
    {
        get => _editingParametersModel;
        set => SetProperty(ref _editingParametersModel, value);
    }

    public ObservableCollection<CyclicDataModel> NonEditingParametersModel { get; }

    public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

    public string HelpId => IsInput ? "Input" : "Output";

    protected abstract bool IsInput { get; }

    public abstract string SummaryTitle { get; }

    public abstract string TextConfigurableTitle { get; }

    public abstract string TextNoneEditableTitle { get; }

    private void SetupUpdatingPointedParametersCaption(IParameterContentModel parametersModel)
    {
        // A null model or a null parameter list leaves nothing to wire up.
        if (parametersModel?.Parameters is null)
        {
            return;
        }

        foreach (var model in parametersModel.Parameters)
        {
            model.DisplayNumericSpinner = false;
            // A handler is added on every call and refreshes the caption only for Value changes,
            // compared case-insensitively; null event args also fall through to the refresh.
            model.PropertyChanged += (_, e) =>
            {
                if (e is not null && !e.PropertyName.Equals("Value", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                SetPointedParameterCaption(model);
            };

            // Sets the caption at once, since the handler reacts only to later changes.
            SetPointedParameterCaption(model);
        }
    }

    private string GetParameterCaption(int parameterNumber)
    {
        // 0 means no parameter is assigned; any other number is looked up, and a number that
        // FindParameter does not resolve shows the Invalid text.
        if (parameterNumber == 0)
        {
            return Shared.Properties.Resources.Unassigned;
        }

        return FindParameter(parameterNumber)?.Caption ?? Shared.Properties.Resources.Invalid;
    }

    private void SetPointedParameterCaption(IParameterModel? parameterModel)
    {
        if (parameterModel is null)
        {
            return;
        }

        // The model's value is read as an int and used as the number of the parameter it points
        // to.
        parameterModel.PointedParameterCaption = GetParameterCaption(parameterModel.Value.AsInt);
    }

    private void SelectedPrimaryOptionModuleChanged(object? sender, SelectedPrimaryOptionModuleChangedEventArgs e)
    {
        // Only a module selected as primary supplies a device; a change that deselects a module
        // sets the device to null before Initialize runs again.
        _selectedEthernetDevice = e.ChangedItem.IsSelectedAsPrimary
            ? ((IOptionModuleSelectorModel)e.ChangedItem)?.Slot?.Device
            : null;

        Initialize();
    }
}
