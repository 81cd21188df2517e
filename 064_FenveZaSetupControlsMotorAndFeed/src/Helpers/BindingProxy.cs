/*
 * Holds one object-typed Data value as a WPF dependency property on a Freezable, defaulting to
 * null, so one binding can set Data and other bindings can read it back.
 */
using System.Windows;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Helpers
{
    public class BindingProxy : Freezable
    {
        #region Dependency Properties

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

        #endregion

        #region Overrides

        /// <summary>
        /// Freezable requires this override to create fresh instances when cloning, and returning
        /// BindingProxy keeps clones as proxies.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public  object                                                          Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
    }
}
