/*
 * Base for view models that report property changes through INotifyPropertyChanged. Subclasses
 * raise the event by name, by a lambda naming the property, or for all properties at once.
 * Design-mode detection is worked out once and cached in a static field, so every instance shares
 * it. Dispose does nothing here and is left for subclasses to override.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace FenveZa.Common.Utils.MVVM.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region Public Properties

        public bool IsInDesignMode
        {
            get
            {
                return IsInDesignModeStatic;
            }
        }

        public static bool IsInDesignModeStatic
        {
            get
            {
                // Computed on first access only; later calls return the cached value.
                if (!_isInDesignMode.HasValue)
                {
                    var prop = DesignerProperties.IsInDesignModeProperty;
                    // Reads the metadata default of IsInDesignModeProperty for FrameworkElement,
                    // which is true when the code runs inside a designer.
                    _isInDesignMode = (bool)DependencyPropertyDescriptor.FromProperty(prop, typeof(FrameworkElement)).Metadata.DefaultValue;
                }
                return _isInDesignMode.Value;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copies the handler to a local, so a subscriber leaving between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        protected virtual void RaisePropertyChanged(Expression<Func<object>> propertyExpression)
        {
            if (PropertyChanged != null)
            {
                var lambdaExpression = (LambdaExpression)propertyExpression;
                MemberExpression memberExpression;

                // A value-type property is boxed to object, which wraps it in a Convert node; for
                // example, () => Count with an int Count reaches here as Convert(Count).
                if (lambdaExpression.Body is UnaryExpression)
                {
                    var unaryExpression = (UnaryExpression)lambdaExpression.Body;
                    memberExpression = unaryExpression.Operand as MemberExpression;
                }
                else
                {
                    memberExpression = lambdaExpression.Body as MemberExpression;
                }

                // Bodies that are not member accesses, such as method calls, raise nothing.
                if (memberExpression != null)
                {
                    RaisePropertyChanged(memberExpression.Member.Name);
                }
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event for all properties.  Intended to be called
        /// when, for instance, the model is initialized or changed and the bindings need
        /// to be refreshed.
        /// </summary>
        protected virtual void RaiseAllPropertiesChanged()
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // An empty property name is the INotifyPropertyChanged convention that bindings
                // read as "every property changed".
                handler(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        #endregion

        #region Public Virtual Methods

        public virtual void Dispose()
        {
        }

        #endregion

        #region Private Fields

        private static bool? _isInDesignMode;

        #endregion
    }
}
