/*
 * Pairs a key selector with a direction, so GenericRepository can choose OrderBy or
 * OrderByDescending for a query.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace eInspectionPlus.Data.Local
{
    public class SortExpression<T> where T : class
    {

        public SortExpression(Expression<Func<T, object>> sortBy, System.ComponentModel.ListSortDirection sortDirection)
        {
            SortBy = sortBy;
            SortDirection = sortDirection;
        }
        public Expression<Func<T, object>> SortBy { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}
