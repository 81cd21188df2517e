using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// The parameter members this version of the sequence lacked: as its other members, they keep their
    /// defaults (a sequence is shown, never read, written or committed).
    /// </summary>
    public partial class ParameterSequence
    {
        public string AlternativeCaption => string.Format("{0} ({1})", Caption, Identifier);

        public PValue GetValue() => Value;

        public ValueStatus SetValue(PValue value) => ValueStatus.Unknown;

        public void SetMonitoring(object user, bool monitoringOn) { }

        public IProperty Property(string name) => null;

        public void DefaultValue() { }

        public void RaiseOnlineValueChanged() { }

        public UiValidStatus CheckParameterState(object checkObject) => ParameterValidState;

        public ValueStatus Commit() => ValueStatus.Unknown;

        public void RaiseParameterValueChanged() { }

        public void RefreshCachedValue() { }

        public void UndoChanges() { }
    }
}
