// Stand-in for Telerik.Windows.Data.FilterDescriptor<T>.
using System;
using System.Linq.Expressions;

namespace Telerik.Windows.Data
{
    /// <summary>
    /// A row filter given as an expression.
    /// </summary>
    public class FilterDescriptor<T> : IFilterDescriptor
    {
        private Func<T, bool> _compiled;
        private Expression<Func<T, bool>> _expression;

        public Expression<Func<T, bool>> FilteringExpression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                _compiled = value.Compile();
            }
        }

        public bool Matches(object item)
        {
            return item is T && _compiled((T)item);
        }
    }
}
