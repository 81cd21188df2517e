using System.ComponentModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.FastStart.Configuration
{
    /// <inheritdoc />
    public sealed class HeliumConfiguration : BindableBase, IHeliumConfiguration
    {

        #region Public Methods

        /// <summary>
        /// An empty property name tells WPF bindings that all properties may have changed, so every
        /// listener refreshes.
        /// </summary>
        public void ChangeConfiguration()
        {
            RaisePropertyChanged(string.Empty);
        }
        #endregion Public Methods
    }

    /// <inheritdoc />
    /// <summary>
    /// Interface to ensure that the <see cref="IHeliumConfiguration"/> can be accessed from the public level
    /// </summary>
    public interface IHeliumConfiguration : INotifyPropertyChanged
    {
        void ChangeConfiguration();
    }
}
