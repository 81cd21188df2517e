using System;
using FenveZa.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.Scope.Channels;
using FenveZa.Virgo.UI.Views.Scope.Parameters;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    /// <summary>
    /// The view model for the time base setup tab.
    /// </summary>
    public class TimebaseSetupViewModel : ViewModelBase
    {
        #region Constants and Fields

        /// <summary>
        /// Capture memory in bytes shared by all channels. BufferSize is this divided by the bytes
        /// one sample of every traced channel takes, e.g. channels of 16, 16 and 32 bits take 2+2+4
        /// = 8 bytes, giving 500 samples.
        /// </summary>
        private const int MaximumCaptureByteCount = 4000;
        private int _bufferSize;
        private int _duration;
        private bool _traceMarksEnabled;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TimebaseSetupViewModel"/> class.
        /// </summary>
        public TimebaseSetupViewModel()
        {
            // Placeholder until Initialise replaces it with 1000 or 250 microseconds.
            DeviceSamplingPeriod = 1; // default is in ms. GT8 uses 250us, and MV/GT9 use 1000us
        }
    
        /// <summary>
        /// Occures when the device needs to be reset.
        /// </summary>
        public event EventHandler DeviceResetNeeded;

        #region Properties

        /// <summary>
        /// Gets the sample time parameter.
        /// </summary>
        public TimeBaseParameter SampleTimeParameter { get; private set; }

        /// <summary>
        /// Gets the time, in ms, between the trigger event and the first sample stored.
        /// </summary>
        public IToolParameter TimePeriodParameter { get; private set; }

        /// <summary>
        /// Occures when the change in the enable tracemarks is changed.
        /// </summary>
        public event EventHandler TraceMarksEnableChanged;

        /// <summary>
        /// Gets or sets a value indicating whether trace marks enable.
        /// </summary>
        public bool TraceMarksEnabled
        {
            get { return _traceMarksEnabled; }
            set
            {
                _traceMarksEnabled = value;
                RaisePropertyChanged(() => TraceMarksEnabled);

                if (TraceMarksEnableChanged != null)
                {
                    TraceMarksEnableChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets the size of the largest capture which can be stored - in number of samples.
        /// </summary>
        public int BufferSize
        {
            get { return _bufferSize; }
            set
            {
                _bufferSize = value;
                RaisePropertyChanged(() => BufferSize);
            }
        }

        /// <summary>
        /// Gets the duration of the data capture - in milliseconds.
        /// </summary>
        public int Duration
        {
            // The setter takes microseconds and the getter truncates to whole milliseconds, e.g.
            // 1500 stored reads as 1.
            get { return _duration/1000; }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        /// <summary>
        /// Gets the sampling period of the device - in microseconds.
        /// </summary>
        public int DeviceSamplingPeriod { get; private set; }

        #endregion

        /// <summary>
        /// Initialises the specified main view model.
        /// </summary>
        /// <param name="mainViewModel">
        /// The main view model.
        /// </param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // Mentor devices sample every 1000 microseconds and all others every 250. This must be
            // set before the sample time parameter is built, because that parameter takes it.
            DeviceSamplingPeriod = mainViewModel.ViewDevice.Classifier.IsOneOf(Devices.Products.Mentor) ? 1000 : 250;

            SampleTimeParameter = new TimeBaseParameter("ScopeSampleTime", mainViewModel.ViewDevice, DeviceSamplingPeriod);
            
            // Handlers are attached only when the parameter is accepted. Otherwise sample time
            // changes neither request a reset nor update Duration.
            if (mainViewModel.AddValidParameter(SampleTimeParameter))
            {
                SampleTimeParameter.ParameterValueChanged += OnParameterNeedingResetParameterValueChanged;
                SampleTimeParameter.ParameterValueChanged += OnSampleTimeParameterParameterValueChanged;
            }

            TimePeriodParameter = new LiveScopeParameter("ScopeTimePeriod", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(TimePeriodParameter);

            // Must run after SampleTimeParameter is assigned, because it goes on to
            // ComputeDuration, which reads its value.
            ComputeBufferSize(mainViewModel);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Determines the maximum trigger to trigger time.
        /// A value which while sent to drive will use the maximum amount of memory on the drive for data storage.
        /// </summary>
        /// <param name="mainViewModel">
        /// The main view model.
        /// </param>
        internal void ComputeBufferSize(MainViewModel mainViewModel)
        {
            var totalSize = 0;
            foreach (var channel in mainViewModel.ChannelManager.Channels)
            {
                var parameter = channel.TraceSourceParameterWrapper.TargetParameter;
                // Channels with no trace source add nothing to the per-sample size.
                if (parameter != null)
                {
                    int parameterSize = DetermineParameterSize(parameter);
                    totalSize += parameterSize;
                }
            }

            int bufferSize = 0;
            // With no sized channel the buffer stays 0, which avoids a divide by zero and makes
            // Duration 0.
            if (totalSize != 0)
            {
                // Integer division truncates, e.g. 4000 / 6 = 666 samples.
                bufferSize = Convert.ToInt32(MaximumCaptureByteCount / totalSize);
            }

            BufferSize = bufferSize;
            ComputeDuration();
        }

        /// <summary>
        /// Recomputes the specified max trigger to trigger time.
        /// </summary>
        /// <param name="maxTraces">
        ///  The value which needs to be used to
        /// </param>
        internal void Recompute(int maxTraces)
        {
            // Takes the sample count as given instead of deriving it from the channel sizes.
            // Duration uses the same formula as ComputeDuration.
            BufferSize = maxTraces;
            Duration = SampleTimeParameter.Value.AsInt * DeviceSamplingPeriod * maxTraces;
        }

        /// <summary>
        /// Gets the trace marks user settings key.
        /// This is perfomed so that we will not make exhaustive references of the model.
        /// we will be able to see the actual values and not just their referece to the object.
        /// </summary>
        internal string TraceMarksUserSettingsKey
        {
            get { return "Scope.TraceMarks"; }
        }

        /// <summary>
        /// Computes the parameter size - based on its size property.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The size of the parameter - in bytes.
        /// </returns>
        private static int DetermineParameterSize(FenveZa.Parameters.IParameter parameter)
        {
            int parameterSize = 0;
            // Parameter 0.0 stands for no source and takes no memory.
            if (parameter.MenuNumber == 0 && parameter.Number == 0)
            {
                return parameterSize;
            }

            try
            {
                // The Size property is in bits and is mapped to whole bytes. One bit still takes a
                // full byte.
                var sizeProperty = parameter.Property("Size");
                switch (sizeProperty == null ? 0 : ((FenveZa.Properties.IConstantValueProperty)sizeProperty).Value.AsInt)
                {
                    case 1:
                        parameterSize = 1;
                        break;

                    case 8:
                        parameterSize = 1;
                        break;

                    case 16:
                        parameterSize = 2;
                        break;

                    case 32:
                        parameterSize = 4;
                        break;

                    case 64:
                        parameterSize = 8;
                        break;

                    // Any other width counts as 0 bytes, so that channel does not reduce
                    // BufferSize.
                    default:
                        parameterSize = 0;
                        break;
                }
            }
            catch
            {
                // A missing or unexpected Size property, or a failed cast, counts as 0 bytes
                // instead of stopping the computation.
                parameterSize = 0;
            }

            return parameterSize;
        }

        /// <summary>
        /// Called when sample time parameter parameter value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnSampleTimeParameterParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ComputeDuration();
        }

        /// <summary>
        /// Computes the duration.
        /// </summary>
        private void ComputeDuration()
        {
            // Result is in microseconds: samples × sample time × device period. For example, 1000
            // × 4 × 250 = 1,000,000, which Duration reports as 1000 ms.
            Duration = BufferSize * (SampleTimeParameter.Value.AsInt * DeviceSamplingPeriod);
        }


        /// <summary>
        /// Called when the parameter value changed event happens on any of the 'need reset' parameters.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnParameterNeedingResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (DeviceResetNeeded != null)
            {
                DeviceResetNeeded(this, new EventArgs());
            }
        }
    }
}
