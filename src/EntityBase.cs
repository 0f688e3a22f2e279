using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BluetoothProximity
{
    /// <summary>
    /// Raises PropertyChanged with the name of the member that FirePropertyChanged is given.
    /// </summary>
    public class EntityBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged<T>(Expression<Func<T>> property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            }
        }
    }
}
