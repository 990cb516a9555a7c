// Stand-in for the host's client framework (GarroTix.ClientModel): service lookup, validation
// and save helpers, dates, sequential ids and search objects, written from src/'s calls.
namespace GarroTix.ClientModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using GarroTix.ClientModel.Linq;
    using GarroTix.ClientModel.Proxies;
    using GarroTix.ClientModel.Validations;

    public enum ValidationLocale
    {
        Client,
        Server,
        Both,
    }

    public static class Extensions
    {
        public static T GetService<T>(this IServiceProvider serviceProvider)
        {
            return (T)serviceProvider.GetService(typeof(T));
        }

        /// <summary>
        /// Runs every validation attribute of the objects and of their child objects, and throws
        /// one ValidationException that lists every message.
        /// </summary>
        public static void Validate(this IEnumerable<DomainObject> objects)
        {
            List<string> messages = new List<string>();
            HashSet<DomainObject> visited = new HashSet<DomainObject>();
            Action<DomainObject> validate = null;
            validate = current =>
            {
                if (!visited.Add(current))
                    return;
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(current))
                {
                    foreach (ValidationAttribute attribute in descriptor.Attributes.OfType<ValidationAttribute>())
                        messages.AddRange(attribute.Validate(current, descriptor));
                }
                foreach (DomainObject child in current.Children())
                    validate(child);
            };
            foreach (DomainObject item in objects)
                validate(item);

            if (messages.Count > 0)
                throw new System.ComponentModel.DataAnnotations.ValidationException(string.Join(Environment.NewLine, messages));
        }

        /// <summary>
        /// Pairs the saved objects with the server's results by position and accepts each.
        /// </summary>
        public static void ApplyResults(this IEnumerable<ConcurrentDomainObject> objects, IEnumerable<ApplyChangesResult> results)
        {
            using (IEnumerator<ApplyChangesResult> result = results.GetEnumerator())
            {
                foreach (ConcurrentDomainObject item in objects)
                {
                    if (!result.MoveNext())
                        throw new InvalidOperationException("The server answered fewer results than objects were saved.");
                    item.AcceptResult(result.Current);
                }
            }
        }
    }

    public static class Utils
    {
        private static readonly object SequenceLock = new object();
        private static long _lastTicks;

        /// <summary>
        /// A Guid that sorts after every one made before it in this process: the clock's ticks
        /// lead, random bytes follow.
        /// </summary>
        public static Guid NewSequentialGuid()
        {
            long ticks;
            lock (SequenceLock)
            {
                ticks = _lastTicks = Math.Max(DateTime.UtcNow.Ticks, _lastTicks + 1);
            }

            byte[] bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes);
            for (int i = 0; i < 8; i++)
                bytes[i] = (byte)(ticks >> (56 - 8 * i));
            return new Guid(bytes, true);
        }
    }

    /// <summary>
    /// A calendar date without a time; an impossible date throws.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
    public struct Date : IComparable<Date>, IComparable, IEquatable<Date>
    {
        [DataMember(Name = "Year")]
        private int _year;

        [DataMember(Name = "Month")]
        private int _month;

        [DataMember(Name = "Day")]
        private int _day;

        public Date(int year, int month, int day)
        {
            DateTime checkedDate = new DateTime(year, month, day);
            _year = checkedDate.Year;
            _month = checkedDate.Month;
            _day = checkedDate.Day;
        }

        public int Year { get { return _year; } }

        public int CompareTo(Date other)
        {
            return (_year * 10000 + _month * 100 + _day).CompareTo(other._year * 10000 + other._month * 100 + other._day);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((Date)obj);
        }

        public bool Equals(Date other)
        {
            return CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return obj is Date && Equals((Date)obj);
        }

        public override int GetHashCode()
        {
            return _year * 10000 + _month * 100 + _day;
        }

        public override string ToString()
        {
            return string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
        }

        public static bool operator ==(Date left, Date right) { return left.Equals(right); }
        public static bool operator !=(Date left, Date right) { return !left.Equals(right); }
        public static bool operator <(Date left, Date right) { return left.CompareTo(right) < 0; }
        public static bool operator >(Date left, Date right) { return left.CompareTo(right) > 0; }
        public static bool operator <=(Date left, Date right) { return left.CompareTo(right) <= 0; }
        public static bool operator >=(Date left, Date right) { return left.CompareTo(right) >= 0; }
    }

    /// <summary>
    /// Marks a type that the host's search can look up by T.
    /// </summary>
    public interface ISearchable<T>
    {
    }

    public interface ISearchObject
    {
    }

    /// <summary>
    /// A search that the host runs through the named data filter.
    /// </summary>
    public abstract class SearchObject : ISearchObject
    {
        internal abstract DataFilter CreateFilter();
    }

    /// <summary>
    /// A search given as a Where expression over T; its filter carries the expression's
    /// conditions as a C under the parameter "criteria".
    /// </summary>
    public abstract class SearchObject<T, C> : SearchObject
        where C : Criteria, new()
    {
        private readonly Expression<Func<T, bool>> _expression;

        protected SearchObject(Expression<Func<T, bool>> expression)
        {
            _expression = expression;
        }

        protected abstract string FilterName { get; }

        internal virtual void AddAdditionalParameters(DataFilter filter)
        {
        }

        internal override DataFilter CreateFilter()
        {
            C criteria = new C();
            criteria.AddConditions(_expression);
            DataFilter filter = new DataFilter(FilterName);
            filter.Parameters.Add(new DataFilter.DataFilterParameter("criteria", criteria));
            AddAdditionalParameters(filter);
            return filter;
        }
    }

    public class DataFilter
    {
        public DataFilter(string name)
        {
            Name = name;
            Parameters = new List<DataFilterParameter>();
        }

        public string Name { get; private set; }

        public List<DataFilterParameter> Parameters { get; private set; }

        public class DataFilterParameter
        {
            public DataFilterParameter(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }

            public object Value { get; private set; }
        }
    }
}
