// Stand-in for the host's predicate builder: joins two search predicates.
using System;
using System.Linq.Expressions;

namespace Sitecore.ContentSearch.Linq.Utilities
{
    public static class PredicateBuilder
    {
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(first.Body, Expression.Invoke(second, first.Parameters)), first.Parameters);
        }
    }
}
