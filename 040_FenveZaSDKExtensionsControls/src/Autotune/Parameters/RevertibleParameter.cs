namespace FenveZa.SDK.Extensions.Controls.Autotune.Parameters
{
    using Connect.Extensions;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    /// <summary>
    /// A live drive parameter the autotune changes for a while: the value it had when made (or at
    /// the last Refresh) is written back by Undo.
    /// </summary>
    public class RevertibleParameter
    {
        private PValue? _originalValue;

        public RevertibleParameter(string parameterName, IConnectViewHost3 connectViewHost)
        {
            Parameter = connectViewHost.MonitoredParameters.Parameter(parameterName);
            Refresh();
        }

        /// <summary>
        /// Null when the drive has no parameter of that name.
        /// </summary>
        public IParameter Parameter { get; }

        /// <summary>
        /// The runner tests its parameters against null: one the drive lacks compares equal to null.
        /// </summary>
        public static bool operator ==(RevertibleParameter left, RevertibleParameter right) =>
            ReferenceEquals(left, right) || (left?.Parameter == null && right?.Parameter == null);

        public static bool operator !=(RevertibleParameter left, RevertibleParameter right) => !(left == right);

        public override bool Equals(object obj) => obj is RevertibleParameter other && this == other;

        public override int GetHashCode() => Parameter?.GetHashCode() ?? 0;

        /// <summary>
        /// Takes the drive's present value as the one Undo restores.
        /// </summary>
        public void Refresh()
        {
            _originalValue = Parameter?.GetValue();
        }

        /// <summary>
        /// Writes the saved value back; nothing is written when the value is unchanged.
        /// </summary>
        public void Undo()
        {
            if (Parameter != null && _originalValue.HasValue && Parameter.GetValue() != _originalValue.Value)
            {
                Parameter.SetValue(_originalValue.Value);
            }
        }
    }
}
