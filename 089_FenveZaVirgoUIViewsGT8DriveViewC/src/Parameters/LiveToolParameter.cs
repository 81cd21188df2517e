using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters
{
    /// <summary>
    /// A tool parameter that follows the drive: its value is monitored, edits go straight to the
    /// drive parameter and every value change is passed on as a value-changed event.
    /// </summary>
    public class LiveToolParameter : ToolParameter
    {
        private readonly IParameters _data;

        public LiveToolParameter(string parameterName, IParameters data) : base(parameterName, data)
        {
            _data = data;
            SetMonitoring(data, true);
            PropertyChanged += OnPropertyChanged;
        }

        public override void Dispose()
        {
            SetMonitoring(_data, false);
            PropertyChanged -= OnPropertyChanged;
            base.Dispose();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                RaiseParameterValueChanged(Value);
            }
        }
    }
}
