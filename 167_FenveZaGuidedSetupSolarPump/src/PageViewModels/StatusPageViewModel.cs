namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    using AutoMapper;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.Devices;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// StatusPage view model
    /// </summary>
    public sealed class StatusPageViewModel : FenveZa.GuidedSetup.Shared.ViewModels.PageViewModelBase
    {
        /// <summary>
        /// Holds the IStatusContentService
        /// </summary>
        private readonly IStatusContentService _contentService;

        /// <summary>
        /// Holds the IMapper
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Holds the connect device
        /// </summary>
        private readonly IConnectDevice _device;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusPageViewModel" /> class
        /// </summary>
        /// <param name="aggregateService">The IPageViewModelAggregateService</param>
        /// <param name="contentService">The IStatusContentService</param>
        /// <param name="mapper">The IMapper</param>
        /// <param name="device">The connected device</param>
        public StatusPageViewModel(IPageViewModelAggregateService aggregateService, IStatusContentService contentService, IMapper mapper, IConnectDevice device)
            : base(aggregateService)
        {
            this._contentService = contentService;
            this._mapper = mapper;
            this._device = device;

            // Removing the handler before adding it keeps this view model from being subscribed
            // twice, so each content change raises its own notification only once.
            this._contentService.PropertyChanged -= this.ContentServiceOnPropertyChanged;
            this._contentService.PropertyChanged += this.ContentServiceOnPropertyChanged;
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the Operation values
        /// </summary>
        public IParameterContentViewModel StatusMainOperationValuesTitleViewModel => this.GetParameterContentViewModel(() => this._contentService.StatusMainOperationValuesTitle);

        /// <summary>
        /// Gets the IParameterContentViewModel for the Big display indication
        /// </summary>
        public IParameterContentViewModel OperatingStatusBigDisplayViewModel => this.GetParameterContentViewModel(() => this._contentService.StatusBigDisplayIndicationContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the title
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => this.GetParameterContentViewModel(() => this._contentService.TitleContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the StatusCommand indication title
        /// </summary>
        public IParameterContentViewModel StatusCommandIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.CommandIndicationTitleContent);

        /// <summary>
        /// Gets the StatusList for the command indication
        /// </summary>
        public StatusList CommandIndicationStatusList
        {
            // A new StatusList and dictionary are built on every read, so each binding that reads
            // this property gets its own instance, and no state carries over between reads.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                // The list holds the parameter names in the order the content service gives them.
                // An empty Parameters collection yields an empty StatusList.
                foreach (var param in this._contentService.StatusCommandIndicationContent.Parameters)
                {
                    // Every parameter gets a condition that always returns true, so every listed
                    // parameter is always shown. A duplicate parameter name makes Dictionary.Add
                    // throw, and the getter then fails.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                // The brush colour is the only thing that sets this list apart from the other
                // indication lists, which are built the same way.
                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.Blue));
            }
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the StatusOperational indication title
        /// </summary>
        public IParameterContentViewModel StatusOperationalIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.OperationalIndicationTitleContent);

        /// <summary>
        /// Gets the StatusList for the operational indication
        /// </summary>
        public StatusList OperationalIndicationStatusList
        {
            // A fresh list is built on each read, and every parameter is made visible by a
            // condition that always returns true.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                foreach (var param in this._contentService.StatusOperationalIndicationContent.Parameters)
                {
                    // A repeated parameter name throws here, the same as in the command indication
                    // list.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.BlueViolet));
            }
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the Main/Aux Converter output stopped indication title
        /// </summary>
        public IParameterContentViewModel StatusStoppedIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.StoppedIndicationTitleContent);

        /// <summary>
        /// Gets the StatusList for the statuses stopped indication
        /// </summary>
        public StatusList StoppedIndicationStatusList
        {
            // A fresh list is built on each read, and every parameter is made visible by a
            // condition that always returns true.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                foreach (var param in this._contentService.StatusStoppedIndicationContent.Parameters)
                {
                    // A repeated parameter name throws here, the same as in the command indication
                    // list.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.Red));
            }
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the IO indication title
        /// </summary>
        public IParameterContentViewModel IOIndicationTitleContentViewModel => this.GetParameterContentViewModel(() => this._contentService.IOIndicationTitleContent);

        /// <summary>
        /// Gets the StatusList for the Digital IO indication
        /// </summary>
        public StatusList DigitalIOIndicationStatusList
        {
            // A fresh list is built on each read, and every parameter is made visible by a
            // condition that always returns true.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                foreach (var param in this._contentService.StatusIODigitalIndicationContent.Parameters)
                {
                    // A repeated parameter name throws here, the same as in the command indication
                    // list.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.Yellow));
            }
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the Analog IO indication
        /// </summary>
        public IParameterContentViewModel StatusIOAnalogIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.StatusIOAnalogIndicationContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the pump word indication title
        /// </summary>
        public IParameterContentViewModel PumpWordIndicationTitleContentViewModel => this.GetParameterContentViewModel(() => this._contentService.PumpWordIndicationTitleContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the pump word indication
        /// </summary>
        public IParameterContentViewModel PumpWordIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.PumpWordIndicationContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the PID indication
        /// </summary>
        public IParameterContentViewModel PumpPIDIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.PumpPIDIndicationContent);

        /// <summary>
        /// Gets the IParameterContentViewModel for the flow and volume indication
        /// </summary>
        public IParameterContentViewModel FlowAndVolumeIndicationContentViewModel => this.GetParameterContentViewModel(() => this._contentService.FlowAndVolumeIndicationContent);

        /// <summary>
        /// Gets the StatusList for the flow and volume indication
        /// </summary>
        public StatusList FlowAndVolumeIndicationStatusList
        {
            // A fresh list is built on each read, and every parameter is made visible by a
            // condition that always returns true.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                foreach (var param in this._contentService.FlowAndVolumeIndicationDigitalContent.Parameters)
                {
                    // A repeated parameter name throws here, the same as in the command indication
                    // list.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.Lime));
            }
        }

        /// <summary>
        /// Gets the IParameterContentViewModel for the miscellaneous features indication title
        /// </summary>
        public IParameterContentViewModel MiscellaneousFeaturesTitleContentViewModel => this.GetParameterContentViewModel(() => this._contentService.MiscellaneousFeaturesIndicationTitleContent);

        /// <summary>
        /// Gets the StatusList for the miscellaneous  features indication
        /// </summary>
        public StatusList MiscellaneousFeaturesIndicationStatusList
        {
            // A fresh list is built on each read, and every parameter is made visible by a
            // condition that always returns true.
            get
            {
                Dictionary<string, Func<bool>> conditionsDictionary = new Dictionary<string, Func<bool>>();

                foreach (var param in this._contentService.MiscellaneousFeaturesIndicationContent.Parameters)
                {
                    // A repeated parameter name throws here, the same as in the command indication
                    // list.
                    conditionsDictionary.Add(param.Name, () => true);
                }

                return new StatusList(this._device, conditionsDictionary, new SolidColorBrush(Colors.Green));
            }
        }

        /// <summary>
        /// Fires PropertyChanged
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The property changed event arguments</param>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two content properties are forwarded. A change to any other content
            // service property raises nothing here, so its bound view model is not refreshed until
            // the view reads it again.
            switch (e.PropertyName)
            {
                // The content service's property name is mapped to this view model's property
                // name, because the two names differ and the view binds to the view model's name.
                case nameof(this._contentService.StatusBigDisplayIndicationContent):
                    this.RaisePropertyChanged(nameof(this.OperatingStatusBigDisplayViewModel));
                    break;
                case nameof(this._contentService.PumpWordIndicationContent):
                    this.RaisePropertyChanged(nameof(this.PumpWordIndicationContentViewModel));
                    break;
            }
        }

        /// <summary>
        /// Returns the IParameterContentViewModel
        /// </summary>
        /// <param name="func">the function to invoke</param>
        /// <returns>The IParameterContentViewModel</returns>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            // The delegate is invoked on every read, so the mapped view model always reflects the
            // content service's current value rather than a copy cached in this class.
            var model = func.Invoke();
            return this._mapper.Map<IParameterContentViewModel>(model);
        }
    }
}
