// Stand-in for Bots.TestBench.MVVM's SimpleViewModel: change notification for view models and models.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Base of bindable objects: raises PropertyChanged when a property really changes.
    /// </summary>
    [Serializable]
    public class SimpleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores value in field and notifies the property named by the expression; false when nothing changed.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            return true;
        }
    }
}
