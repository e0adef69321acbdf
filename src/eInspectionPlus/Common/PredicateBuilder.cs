/*
 * Combines lambda filters into one expression tree that EF can translate. A chain starts from True
 * and adds conditions with And.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Builds filter expressions step by step, for EF queries.
    /// </summary>
    public static class PredicateBuilder
    {
        public static Expression<Func<T, bool>> True<T>()
        {
            // Always-true seed, so that True().And(a) filters exactly like a.
            return x => true;
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // The right lambda's parameter is rebound to the left lambda's, because both bodies
            // must share one parameter for the combined lambda to be valid.
            Expression body = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            // For example, x => x.A > 1 And y => y.B combine into x => x.A > 1 && x.B, with
            // short-circuit evaluation.
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, body), left.Parameters);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Only the exact parameter object being replaced is swapped. Any other parameter
                // passes through unchanged.
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}
