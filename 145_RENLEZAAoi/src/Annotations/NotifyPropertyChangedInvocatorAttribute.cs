using System;

namespace RENLEZA.Aoi.Annotations
{
    /// <summary>
    /// Indicates that the marked method is a call site for a <see langword="INotifyPropertyChanged"/>
    /// property changed events. This includes <see langword="Caller Member Name"/> attribute.
    /// </summary>
    /// <example><code>
    /// using System.ComponentModel;
    /// public sealed class Person: INotifyPropertyChanged {
    ///   public event PropertyChangedEventHandler PropertyChanged;
    ///   public string FirstName { get { /* ... */ } set { Changed(value); } }
    ///   public string LastName { get { /* ... */ } set { Changed(value); } }
    ///   [NotifyPropertyChangedInvocator]
    ///   private void Changed(string pi_newInfo, [CallerMemberName] string pi_propertyName = null) {    
    ///     // ...
    ///   }
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
