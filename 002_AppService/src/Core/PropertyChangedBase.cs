using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace AppService.Core
{
    /// <summary>
    /// Base for bindable objects.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChangedEx
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// While false, NotifyOfPropertyChange and Refresh raise nothing, and the missed changes
        /// are never replayed.
        /// </summary>
        public bool IsNotifying { get; set; } = true;

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            if (IsNotifying)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged at once on the calling thread, whatever IsNotifying says.
        /// </summary>
        public void RaisePropertyChangedEventImmediately(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            // Only a direct member access such as () => Name works. Any other body throws
            // InvalidCastException.
            NotifyOfPropertyChange(((MemberExpression)property.Body).Member.Name);
        }

        public void Refresh()
        {
            // An empty name tells WPF bindings that every property has changed.
            NotifyOfPropertyChange(string.Empty);
        }
    }
}
