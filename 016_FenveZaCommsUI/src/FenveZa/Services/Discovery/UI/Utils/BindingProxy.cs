/*
 * Holds one object in a DataContext dependency property on a Freezable, so an instance declared as
 * a resource can be assigned or bound a value that other bindings then read.
 */
using System.Windows;

namespace FenveZa.Services.Discovery.UI.Utils {

    public class BindingProxy : Freezable {
        /// <summary>
        /// Freezable calls this when it needs a new instance, for example while cloning, and
        /// returning a BindingProxy keeps copies of the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #region Data

        public object DataContext {
            get {
                return GetValue(DataContextProperty);
            }

            set {
                SetValue(DataContextProperty, value);
            }
        }

        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext",typeof(object),typeof(BindingProxy),new UIPropertyMetadata(null));

        #endregion
    }
}
