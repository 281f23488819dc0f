using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     Base of the preset model classes: sets a property and tells the listeners that it changed.
    /// </summary>
    public class Observable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Sets the property named by the expression on this object and raises PropertyChanged for it.
        /// </summary>
        public void SetAndNotify<T>(Expression<Func<T>> property, T value)
        {
            // Only a direct property access such as () => Name works. A field or a method call in
            // the lambda makes this cast throw InvalidCastException.
            var propertyInfo = (PropertyInfo)((MemberExpression)property.Body).Member;
            // The value is always set on this object, and the event is raised even when the value
            // did not change.
            propertyInfo.SetValue(this, value, null);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyInfo.Name));
        }
    }
}
