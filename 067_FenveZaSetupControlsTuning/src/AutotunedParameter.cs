/*
 * Pairs a live drive parameter with a CachedParameter snapshot of its value taken at construction,
 * so the pre-tuning value is kept alongside it; both properties raise PropertyChanged only when
 * the new value differs.
 */
using FenveZa.Parameters;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.Tuning
{
    public class AutotunedParameter : PropertyChangedBase
    {
        IParameter _parameter;
        CachedParameter _preTunedValue;

        public AutotunedParameter(IParameter parameter)
        {
            // The snapshot is taken before Parameter is assigned. The parameter must be non-null
            // and have a ParentMenu, since its ParentDevice is read here.
            PreTuneParameter = new CachedParameter(parameter, parameter.ParentMenu.ParentDevice, ParameterCacheMode.Value);
            Parameter = parameter;
        }

        public IParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(value, _parameter)) return;
                _parameter = value;
                OnPropertyChanged("Parameter");
            }
        }

        public CachedParameter PreTuneParameter
        {
            get { return _preTunedValue; }
            set
            {
                // Equals is called on the incoming value, so null must not be assigned.
                if (value.Equals(_preTunedValue)) return;
                _preTunedValue = value;
                OnPropertyChanged("PreTuneParameter");
            }
        }
    }
}
