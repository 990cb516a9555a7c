// Stand-in for the host's client framework (GarroTix.ClientModel.Linq): criteria read from Where
// clauses, sent to the server, and a queryable that runs them, written from src/'s calls.
namespace GarroTix.ClientModel.Linq
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.Serialization;

    /// <summary>
    /// The comparisons between a member of the item and a value that a Where clause holds,
    /// joined by &amp;&amp;. Parts of the clause it cannot read are left out.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
    public class Criteria
    {
        private static readonly ExpressionType[] Comparisons =
        {
            ExpressionType.Equal, ExpressionType.NotEqual, ExpressionType.LessThan,
            ExpressionType.LessThanOrEqual, ExpressionType.GreaterThan, ExpressionType.GreaterThanOrEqual,
        };

        [DataMember(Name = "Conditions")]
        private List<Condition> _conditions = new List<Condition>();

        public IEnumerable<Condition> Conditions
        {
            get { return _conditions; }
        }

        internal void AddConditions(LambdaExpression predicate)
        {
            AddConditions(predicate.Body, predicate.Parameters[0]);
        }

        private void AddConditions(Expression body, ParameterExpression item)
        {
            if (body.NodeType == ExpressionType.AndAlso)
            {
                AddConditions(((BinaryExpression)body).Left, item);
                AddConditions(((BinaryExpression)body).Right, item);
                return;
            }

            BinaryExpression comparison = body as BinaryExpression;
            if (comparison == null || !Comparisons.Contains(comparison.NodeType))
                return;

            string member = MemberPath(comparison.Left, item);
            Expression value = comparison.Right;
            ExpressionType op = comparison.NodeType;
            if (member == null)
            {
                member = MemberPath(comparison.Right, item);
                value = comparison.Left;
                op = Flip(op);
            }

            if (member != null && !new ParameterFinder(item).IsIn(value))
            {
                object constant = Expression.Lambda(Expression.Convert(value, typeof(object))).Compile().DynamicInvoke();
                _conditions.Add(new Condition(member, op.ToString(), constant));
            }
        }

        private static ExpressionType Flip(ExpressionType op)
        {
            switch (op)
            {
                case ExpressionType.LessThan: return ExpressionType.GreaterThan;
                case ExpressionType.LessThanOrEqual: return ExpressionType.GreaterThanOrEqual;
                case ExpressionType.GreaterThan: return ExpressionType.LessThan;
                case ExpressionType.GreaterThanOrEqual: return ExpressionType.LessThanOrEqual;
                default: return op;
            }
        }

        /// <summary>
        /// "Payee.Name" for item.Payee.Name; null when the expression is not a member chain on the
        /// item.
        /// </summary>
        private static string MemberPath(Expression expression, ParameterExpression item)
        {
            while (expression.NodeType == ExpressionType.Convert)
                expression = ((UnaryExpression)expression).Operand;
            List<string> names = new List<string>();
            while (expression is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                expression = member.Expression;
            }

            return expression == item && names.Count > 0 ? string.Join(".", names) : null;
        }

        /// <summary>
        /// True when the item meets every condition; members are read as typeof(T) declares them.
        /// </summary>
        public bool Matches<T>(T item)
        {
            return _conditions.All(c => c.IsMetBy(typeof(T), item));
        }

        [DataContract(Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
        public sealed class Condition
        {
            public Condition(string member, string comparison, object value)
            {
                Member = member;
                Comparison = comparison;
                Value = value;
            }

            [DataMember]
            public string Member { get; private set; }

            [DataMember]
            public string Comparison { get; private set; }

            [DataMember]
            public object Value { get; private set; }

            internal bool IsMetBy(Type type, object item)
            {
                object actual = item;
                foreach (string name in Member.Split('.'))
                {
                    if (actual == null)
                        break;
                    PropertyInfo property = FindProperty(type, name);
                    actual = property.GetValue(actual);
                    type = property.PropertyType;
                }

                object expected = Value;
                if (actual != null && expected != null && actual.GetType() != expected.GetType())
                    expected = actual.GetType().IsEnum ? Enum.ToObject(actual.GetType(), expected) : Convert.ChangeType(expected, actual.GetType());

                ExpressionType op = (ExpressionType)Enum.Parse(typeof(ExpressionType), Comparison);
                if (op == ExpressionType.Equal)
                    return Equals(actual, expected);
                if (op == ExpressionType.NotEqual)
                    return !Equals(actual, expected);
                if (actual == null || expected == null)
                    return false;

                int order = Comparer.Default.Compare(actual, expected);
                switch (op)
                {
                    case ExpressionType.LessThan: return order < 0;
                    case ExpressionType.LessThanOrEqual: return order <= 0;
                    case ExpressionType.GreaterThan: return order > 0;
                    default: return order >= 0;
                }
            }

            private static PropertyInfo FindProperty(Type type, string name)
            {
                return type.GetProperty(name) ?? type.GetInterfaces().Select(i => i.GetProperty(name)).First(p => p != null);
            }
        }

        private sealed class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;
            private bool _found;

            public ParameterFinder(ParameterExpression parameter)
            {
                _parameter = parameter;
            }

            public bool IsIn(Expression expression)
            {
                Visit(expression);
                return _found;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                _found |= node == _parameter;
                return node;
            }
        }
    }

    /// <summary>
    /// Fetches the items that a criteria selects.
    /// </summary>
    public class CriteriaQueryInvoker<T, C>
        where C : Criteria, new()
    {
        private readonly Func<C, IEnumerable<T>> _fetch;

        public CriteriaQueryInvoker(Func<C, IEnumerable<T>> fetch)
        {
            _fetch = fetch;
        }

        internal IEnumerable<T> Invoke(C criteria)
        {
            return _fetch(criteria);
        }
    }

    /// <summary>
    /// A query over T that, when enumerated, builds a C from the Where comparisons on it, fetches
    /// once through the invoker and evaluates the whole query over what came back.
    /// </summary>
    public class CriteriaQuery<T, C> : IOrderedQueryable<T>
        where C : Criteria, new()
    {
        private readonly QueryProvider _provider;

        public CriteriaQuery(CriteriaQueryInvoker<T, C> invoker)
        {
            Expression = Expression.Constant(this);
            _provider = new QueryProvider(invoker, Expression);
        }

        public Type ElementType { get { return typeof(T); } }

        public Expression Expression { get; private set; }

        public IQueryProvider Provider { get { return _provider; } }

        public IEnumerator<T> GetEnumerator()
        {
            return _provider.Execute<IEnumerable<T>>(Expression).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private sealed class QueryProvider : IQueryProvider
        {
            private readonly CriteriaQueryInvoker<T, C> _invoker;
            private readonly Expression _root;

            public QueryProvider(CriteriaQueryInvoker<T, C> invoker, Expression root)
            {
                _invoker = invoker;
                _root = root;
            }

            public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
            {
                return new Query<TElement>(this, expression);
            }

            public IQueryable CreateQuery(Expression expression)
            {
                Type element = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
                return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(typeof(T), typeof(C), element), this, expression);
            }

            public TResult Execute<TResult>(Expression expression)
            {
                return (TResult)Execute(expression);
            }

            public object Execute(Expression expression)
            {
                C criteria = new C();
                new WhereCollector(_root, criteria).Visit(expression);
                IQueryable<T> items = _invoker.Invoke(criteria).ToList().AsQueryable();
                Expression local = new RootReplacer(_root, Expression.Constant(items)).Visit(expression);
                return typeof(IQueryable).IsAssignableFrom(expression.Type) ? items.Provider.CreateQuery(local) : items.Provider.Execute(local);
            }
        }

        private sealed class Query<TElement> : IOrderedQueryable<TElement>
        {
            private readonly QueryProvider _provider;

            public Query(QueryProvider provider, Expression expression)
            {
                _provider = provider;
                Expression = expression;
            }

            public Type ElementType { get { return typeof(TElement); } }

            public Expression Expression { get; private set; }

            public IQueryProvider Provider { get { return _provider; } }

            public IEnumerator<TElement> GetEnumerator()
            {
                return ((IEnumerable<TElement>)_provider.Execute(Expression)).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Reads the Where clauses applied straight to the root query.
        /// </summary>
        private sealed class WhereCollector : ExpressionVisitor
        {
            private readonly Expression _root;
            private readonly C _criteria;

            public WhereCollector(Expression root, C criteria)
            {
                _root = root;
                _criteria = criteria;
            }

            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (IsWhereOnRoot(node))
                    _criteria.AddConditions((LambdaExpression)StripQuotes(node.Arguments[1]));
                return base.VisitMethodCall(node);
            }

            private bool IsWhereOnRoot(Expression expression)
            {
                MethodCallExpression call = expression as MethodCallExpression;
                return call != null && call.Method.DeclaringType == typeof(Queryable) && call.Method.Name == "Where"
                    && call.Arguments[1] is UnaryExpression && ((LambdaExpression)StripQuotes(call.Arguments[1])).Parameters.Count == 1
                    && (call.Arguments[0] == _root || IsWhereOnRoot(call.Arguments[0]));
            }

            private static Expression StripQuotes(Expression expression)
            {
                return expression.NodeType == ExpressionType.Quote ? ((UnaryExpression)expression).Operand : expression;
            }
        }

        private sealed class RootReplacer : ExpressionVisitor
        {
            private readonly Expression _root;
            private readonly Expression _replacement;

            public RootReplacer(Expression root, Expression replacement)
            {
                _root = root;
                _replacement = replacement;
            }

            public override Expression Visit(Expression node)
            {
                return node == _root ? _replacement : base.Visit(node);
            }
        }
    }
}
