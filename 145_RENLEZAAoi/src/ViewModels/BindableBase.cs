/*
 * Base for view models with change notification and a cancellable pre-change event. Every
 * SetProperty overload passes into the five-argument version. That version compares the values,
 * lets onChanging and then the PropertyChanging handlers veto the change, stores the value, runs
 * onChanged, and raises PropertyChanged. The expression overloads take the property name from a
 * member-access lambda.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using RENLEZA.Aoi.Events;

namespace RENLEZA.Aoi.ViewModels
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage,
                                              T value,
                                              string propertyName,
                                              Action onChanged = null,
                                              Func<bool> onChanging = null)
        {
            // Uses object.Equals, so equal values, or two nulls, return false and raise no events.
            if (Equals(storage, value))
            {
                return false;
            }
            // Short-circuits: if onChanging returns false, PropertyChanging is never raised.
            // Either veto leaves storage unchanged and returns false.
            if ((onChanging == null || onChanging()) && RaisePropertyChanging(propertyName, storage, value))
            {
                storage = value;
                // onChanged sees the new stored value but runs before PropertyChanged is raised.
                if (onChanged != null)
                {
                    onChanged();
                }
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        protected bool RaisePropertyChanging<T>(string propertyName, T originalValue, T newValue)
        {
            // Reading the event into a local keeps the null check and the call on the same
            // delegate, even if handlers unsubscribe in between.
            PropertyChangingEventHandler propertyChangingEventHandler = PropertyChanging;
            if (propertyChangingEventHandler == null)
            {
                // With no subscribers, nothing can veto the change.
                return true;
            }
            PropertyChangingCancelEventArgs<T> eventObject = new PropertyChangingCancelEventArgs<T>(propertyName, originalValue, newValue);
            propertyChangingEventHandler(this, eventObject);
            // All handlers share one args object, so the change proceeds unless Cancel is still
            // true after the last handler.
            return !eventObject.Cancel;
        }

        /// <summary>
        /// If the name is omitted, the calling member fills it in; a setter of property Foo passes
        /// "Foo".
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventArgs eventArgs = new PropertyChangedEventArgs(propertyName);
            var handler = PropertyChanged;
            handler?.Invoke(this, eventArgs);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
            => SetProperty(ref storage, value, propertyName, null, null);

        protected bool SetProperty<T>(ref T storage, T value, Action propertyChangedAction, [CallerMemberName] string propertyName = null)
            => SetProperty(ref storage, value, propertyName, propertyChangedAction, null);

        /// <summary>
        /// The name comes from the lambda; for example, () =&gt; Count yields "Count".
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression, Action onChanged = null)
            => SetProperty(ref storage, value, PropertyName(propertyExpression), onChanged, null);

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
            => RaisePropertyChanged(PropertyName(propertyExpression));

        /// <summary>
        /// The cast throws InvalidCastException when the lambda body is not a member access, such
        /// as () =&gt; a + b.
        /// </summary>
        private static string PropertyName<T>(Expression<Func<T>> propertyExpression)
            => ((MemberExpression)propertyExpression.Body).Member.Name;
    }
}
