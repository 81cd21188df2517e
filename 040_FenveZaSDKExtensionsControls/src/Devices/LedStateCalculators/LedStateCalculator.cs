/*
 * Base for LED state calculators: subclasses compute the state on demand, and the base turns a
 * parameter's Value change into a State change notification so that listeners read State again.
 * Nothing is cached, so every read of State calls the subclass.
 */
namespace FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators
{

    #region Using Directives

    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using FenveZa.JetBrains.Annotations;
    using FenveZa.Parameters;

    #endregion

    /// <summary>
    /// Calculates LED State
    /// </summary>
    public abstract class LedStateCalculator : ILedStateCalculator, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LedStateCalculator" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected LedStateCalculator([NotNull] IParameter parameter)
        {
            // The lambda captures this calculator, so while the parameter lives and stays
            // subscribed it keeps the calculator alive.
            parameter.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(FenveZa.Parameters.IParameter.Value))
                    {
                        // Raised even when the computed state turns out unchanged, so listeners
                        // must compare values themselves.
                        this.OnPropertyChanged(nameof(this.State));
                    }
                };
        }

        #region ILedStateCalculator Members

        public LedState State
        {
            get
            {
                return GetStateInternal();
            }
        }

        /// <summary>
        /// Called on every State read, including reads made from change handlers.
        /// </summary>
        protected abstract LedState GetStateInternal();

        #endregion

        #region << INotifyPropertyChanged >>

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion << INotifyPropertyChanged >>
    }
}
