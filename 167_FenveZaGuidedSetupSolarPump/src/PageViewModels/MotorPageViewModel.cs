/*
 * Builds the motor-setup page around a child motor-and-encoder view, which is created through the
 * view service with arguments that preselect a motor type derived from the configured control
 * type. For certain device classifiers it also watches two parameters. Under sensorless control,
 * RfcFbckMode is forced to 1 and the child view is recreated. The maximum reference clamp is
 * lowered to the rated frequency when it passes a limit. While the page is active, each cached
 * parameter exposed by the child view is committed as soon as its Value changes, add and remove
 * events keep those subscriptions current, and deactivation detaches them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Fields.MotorAndFeedback;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using NLog;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IConnectDevice _device;
        private readonly ISolarPumpConfiguration _config;
        private readonly IMonitoredParameterRepository _monitoredParameterRepository;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IConnectViewService _viewService;
        private readonly IParameter _feedbackTypeParameter;
        private readonly IParameter _maximumReferenceClampParameter;
        /// <summary>
        /// Holds the child-view arguments that are reused when the view is recreated. They stay
        /// this empty dictionary unless the device matches the RfcFbckMode classifier list, which
        /// is also the only case that subscribes the handler that recreates the view.
        /// </summary>
        Dictionary<String, Object> _args = new Dictionary<string, object>();

        /// <summary>
        /// Stores the services, creates the child view, sets up the classifier-dependent parameter
        /// watches, and finally activates the view.
        /// </summary>
        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
            IMotorSetupContentService contentService, IConnectViewService viewService, ISolarPumpConfiguration config,
            IMonitoredParameterRepository monitoredParameterRepository, IConnectDevice device, ICachedParameterRepository cachedParameterRepository,
            IMapper mapper) : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _device = device;
            _config = config;
            _monitoredParameterRepository = monitoredParameterRepository;
            _viewService = viewService;
            _cachedParameterRepository = cachedParameterRepository;

            // Stays empty for NoSelection, so no preselection arguments are added and the view is
            // created without a motor type.
            string selectedMotorType = string.Empty;

            //Motor and Encoder
            switch (config.CurrentMotorControlType)
            {
                // Each motor family sets its type name and then jumps to the NoSelection case,
                // which holds the shared view-creation code. Any other control type throws
                // ArgumentOutOfRangeException.
                case MotorControlType.InductionOpenLoop:
                case MotorControlType.InductionSensorless:
                case MotorControlType.InductionWithFeedback:
                    selectedMotorType = "AsynchronousMotors";
                    goto case MotorControlType.NoSelection;
                case MotorControlType.PermanentMagnetSensorless:
                case MotorControlType.PermanentMagnetWithFeedback:
                    selectedMotorType = "PMServoMotors";
                    goto case MotorControlType.NoSelection;
                case MotorControlType.NoSelection:
                    Dictionary<String, Object> args = new Dictionary<string, object>();
                    if (!string.IsNullOrEmpty(selectedMotorType))
                    {
                        // For InductionSensorless this passes AsynchronousMotors as the selected
                        // type and sets the other two flags to true.
                        args.Add("MotorSetup.AutoSelect.SelectedMotorType", selectedMotorType);
                        args.Add("MotorSetup.Fix.SelectedMotorType", true);
                        args.Add("MotorSetup.Disable.ModeChangeDialog", true);
                    }
                    MotorAndEncoderView = viewService.CreateChildView<IConnectViewHost>(CommonViews.MotorAndEncoder, args);
                    if (MotorAndEncoderView == null)
                    {
                        Log.Error("Solar Pump unable to create Motor & Feedback View");
                        // Returning here leaves both parameter watches unset and the view never
                        // activated. OnActivated and OnDeactivated both cope with a null view.
                        return;
                    }
                    //To restrict RfcMode from sensor less only for respective products.
                    int[] firmwareList = new int[3] { 1, 2, 5 };
                    if (Products.IsOneOf(_device.Classifier, firmwareList))
                    {
                        // Taken from the monitored repository, whereas the clamp parameter below
                        // comes from the cached one. A null result skips the subscription.
                        _feedbackTypeParameter = monitoredParameterRepository.Parameter(MotorAndFeedbackField.RfcFbckMode);
                        if (_feedbackTypeParameter != null)
                        {
                            _feedbackTypeParameter.PropertyChanged -= FeedbackTypeParameterOnPropertyChanged;
                            _feedbackTypeParameter.PropertyChanged += FeedbackTypeParameterOnPropertyChanged;
                        }
                        _args = args;
                    }
                    if (Products.IsOneOf(device.Classifier, 771))
                    {
                        _maximumReferenceClampParameter = cachedParameterRepository.Parameter(MotorAndFeedbackField.MaxReferenceClamp);
                        if (_maximumReferenceClampParameter != null)
                        {
                            _maximumReferenceClampParameter.PropertyChanged -= MaximumReferenceClampParameterOnPropertyChanged;
                            _maximumReferenceClampParameter.PropertyChanged += MaximumReferenceClampParameterOnPropertyChanged;
                        }
                    }
                    MotorAndEncoderView.OnViewActivated();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// On any change raised by the clamp parameter, this reads the rated frequency and the
        /// clamp again from the cached repository. If the clamp is at least 550 while the rated
        /// frequency is below 550, the clamp is set to the rated frequency. A clamp of 600 with a
        /// rated frequency of 50 becomes 50, while a clamp of 500 is left alone. If that write
        /// raises another change, the clamp is then below 550, so the check stops there.
        /// </summary>
        private void MaximumReferenceClampParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var rfc = _cachedParameterRepository.Parameter(MotorAndFeedbackField.RatedFrequency).GetValue();
            var max = _cachedParameterRepository.Parameter(MotorAndFeedbackField.MaxReferenceClamp).GetValue();
            const int piezoMaxLimit = 550;

            if ((double)max >= piezoMaxLimit  && (double)rfc < piezoMaxLimit)
            {
                _cachedParameterRepository.Parameter(MotorAndFeedbackField.MaxReferenceClamp).SetValue(rfc);
            }
        }

        /// <summary>
        /// Acts only when the configured control type is one of the two sensorless types; under any
        /// other type every change is ignored.
        /// </summary>
        private void FeedbackTypeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //Restricting RfcMode from sensor less only for respective products.
            if (_config.CurrentMotorControlType == MotorControlType.PermanentMagnetSensorless || _config.CurrentMotorControlType == MotorControlType.InductionSensorless)
            {
                // Under sensorless control, any feedback mode other than 1 is reset to 1. The view
                // is then recreated so it shows the forced mode. Only a value change counts: the
                // write raises other changes (ModifiedByUser) before it stores the value.
                if (Equals(e.PropertyName, nameof(IParameter.Value)) && _monitoredParameterRepository.Parameter(MotorAndFeedbackField.RfcFbckMode).GetValue().AsInt != 1)
                {
                    _monitoredParameterRepository.Parameter(MotorAndFeedbackField.RfcFbckMode).SetValue(1);
                    // The old view is deactivated before it is replaced. The new one, built with
                    // the same arguments as at construction, is announced before it is activated.
                    MotorAndEncoderView?.OnViewDeactivated();
                    MotorAndEncoderView = _viewService.CreateChildView<IConnectViewHost>(CommonViews.MotorAndEncoder, _args);
                    RaisePropertyChanged(nameof(MotorAndEncoderView));
                    MotorAndEncoderView?.OnViewActivated();
                }
            }
        }

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
        /// <summary>
        /// Replaced only by the RfcFbckMode handler, which raises the change notification for it.
        /// </summary>
        public IConnectViewHost MotorAndEncoderView { get; private set; }

        #region Mapper

        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        #endregion

        /// <summary>
        /// Only a child view implementing IConnectViewHost3 exposes cached parameters; otherwise no
        /// tracking is set up and only the view and base are activated. Each item is cast directly
        /// to INotifyPropertyChanged. Removing the handler before adding it keeps repeated
        /// activations from attaching it twice.
        /// </summary>
        public override void OnActivated()
        {
            var parameters = (MotorAndEncoderView as IConnectViewHost3)?.CachedParameters;

            // Track PropertyChanged events on existing parameters
            if (parameters != null)
            {
                foreach (var mod in parameters)
                {
                    var par = (INotifyPropertyChanged) mod;

                    par.PropertyChanged -= OnParameterPropertyChanged;
                    par.PropertyChanged += OnParameterPropertyChanged;
                }
            
                // Track Add/Remove operations
                parameters.CollectionChanged -= OnParameterCollectionChanged;
                parameters.CollectionChanged += OnParameterCollectionChanged;
            }

            MotorAndEncoderView?.OnViewActivated();
            base.OnActivated();
        }

        // This handles the collection Add/Remove operations
        private static void OnParameterCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other collection actions attach or detach nothing.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Track PropertyChanged events on new parameters
                    foreach (var par in e.NewItems.OfType<INotifyPropertyChanged>())
                    {
                        par.PropertyChanged -= OnParameterPropertyChanged;
                        par.PropertyChanged += OnParameterPropertyChanged;
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Stop tracking removed parameters
                    foreach (var par in e.OldItems.OfType<INotifyPropertyChanged>())
                    {
                        par.PropertyChanged -= OnParameterPropertyChanged;
                    }
                    break;
            }
        }
        // This commits a CachedParameter whenever its Value changes
        private static void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not CachedParameter, and changes to other properties, are ignored.
            var par = sender as CachedParameter;
            if (par != null && e.PropertyName == nameof(CachedParameter.Value))
                par.Commit(true);
        }
        /// <summary>
        /// Detaches the same handlers that OnActivated attached, then deactivates the view and the
        /// base. Because the handlers are static, the removal matches them no matter which
        /// activation added them.
        /// </summary>
        public override void OnDeactivated()
        {
            // Stop tracking all parameter changes
            var parameters = (MotorAndEncoderView as IConnectViewHost3)?.CachedParameters;

            if (parameters != null)
            {
                foreach (var par in parameters.OfType<INotifyPropertyChanged>())
                    par.PropertyChanged -= OnParameterPropertyChanged;

                parameters.CollectionChanged -= OnParameterCollectionChanged;
            }

            MotorAndEncoderView?.OnViewDeactivated();
            base.OnDeactivated();
        }
    }
}
