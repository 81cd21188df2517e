using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.TorsaRex.DriveProfilingTool.Configuration
{
    /// <summary>
    /// One row of the load profile: run for Time (ms) towards OutputFrequency (Hz) at
    /// PercentOfRatedLoad; the frequency and load are held at or below their limits (the maxima of
    /// the initial frequency and load, set by DataFromUI.UpdateOperationDataLimits).
    /// </summary>
    public class ProfilePoint : INotifyPropertyChanged
    {
        private double _outputFrequency;
        private double _percentOfRatedLoad;
        private int _time;

        public event PropertyChangedEventHandler PropertyChanged;

        public double OutputFreqLimit { get; set; } = double.MaxValue;

        public double LoadLimit { get; set; } = double.MaxValue;

        public int Time
        {
            get { return _time; }
            set { _time = value; NotifyPropertyChanged(); }
        }

        public double OutputFrequency
        {
            get { return _outputFrequency; }
            set { _outputFrequency = Math.Min(value, OutputFreqLimit); NotifyPropertyChanged(); }
        }

        public double PercentOfRatedLoad
        {
            get { return _percentOfRatedLoad; }
            set { _percentOfRatedLoad = Math.Min(value, LoadLimit); NotifyPropertyChanged(); }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
