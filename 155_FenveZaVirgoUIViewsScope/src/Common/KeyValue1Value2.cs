using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.Scope.Common
{
    /// <summary>
    /// A chart point: the key (time), its value and a second value (the normalised value).
    /// </summary>
    public class KeyValue1Value2<TKey, TValue1, TValue2> : ViewModelBase
    {
        private TKey _key;
        private TValue1 _value1;
        private TValue2 _value2;

        public KeyValue1Value2(TKey key, TValue1 value1, TValue2 value2)
        {
            _key = key;
            _value1 = value1;
            _value2 = value2;
        }

        public TKey Key
        {
            get { return _key; }
            set { _key = value; RaisePropertyChanged(() => Key); }
        }

        public TValue1 Value1
        {
            get { return _value1; }
            set { _value1 = value; RaisePropertyChanged(() => Value1); }
        }

        public TValue2 Value2
        {
            get { return _value2; }
            set { _value2 = value; RaisePropertyChanged(() => Value2); }
        }
    }
}
