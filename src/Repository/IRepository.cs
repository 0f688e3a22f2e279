using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace BluetoothProximity.Repository
{
    public interface IRepository<T>
    {
        /// <summary>
        /// Gives the one item that matches, or null when none does.
        /// </summary>
        T Single(Expression<Func<T, bool>> expression);

        IEnumerable<T> Find(Expression<Func<T, bool>> expression);

        void Add(T item);

        void Update(T item);
    }
}
