// Stand-in for the host's client framework (GarroTix.ClientModel): the domain object engine that
// src/ builds its records on. Written from src/'s calls; it is not the host's own code.
namespace GarroTix.ClientModel
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Threading;
    using GarroTix.ClientModel.Proxies;
    using GarroTix.ClientModel.Validations;

    /// <summary>
    /// Base of every domain object: a site for services, properties guarded by their validation
    /// attributes, and dirty tracking over the object, its child objects and its collections.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
    public abstract class DomainObject : IServiceProvider, ICustomTypeDescriptor
    {
        /// <summary>
        /// The site that objects deserialized on this flow receive: the proxy's on the client,
        /// the server's in the SOAP endpoint.
        /// </summary>
        internal static readonly AsyncLocal<IServiceProvider> DeserializationSite = new AsyncLocal<IServiceProvider>();

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> ChildFields = new ConcurrentDictionary<Type, FieldInfo[]>();

        private IServiceProvider _site;
        private int _constraintsDisabled;
        private bool _isDirty;
        private Dictionary<string, IList> _collections;

        protected DomainObject(IServiceProvider site)
        {
            _site = site;
        }

        public IServiceProvider Site
        {
            get { return _site; }
        }

        public void SetSite(IServiceProvider site)
        {
            _site = site;
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return _site == null ? null : _site.GetService(serviceType);
        }

        [OnDeserializing]
        private void OnDeserializingDomainObject(StreamingContext context)
        {
            _site = DeserializationSite.Value;
        }

        public bool IsDirty
        {
            get { return GetIsDirty(new HashSet<DomainObject>()); }
        }

        private bool GetIsDirty(HashSet<DomainObject> visited)
        {
            if (!visited.Add(this))
                return false;
            if (_isDirty || Children().Any(c => c.GetIsDirty(visited)))
                return true;
            return _collections != null && _collections.Values.Any(list =>
                (list is IChangeTrackingCollection tracking && tracking.HasChanges) ||
                list.OfType<DomainObject>().Any(item => item.GetIsDirty(visited)));
        }

        /// <summary>
        /// Clears the dirty state of this object, its children and the collections it handed out.
        /// </summary>
        internal void AcceptChanges()
        {
            _isDirty = false;
            foreach (DomainObject child in Children())
                child.AcceptChanges();
            if (_collections != null)
            {
                foreach (IList list in _collections.Values)
                {
                    foreach (DomainObject item in list.OfType<DomainObject>())
                        item.AcceptChanges();
                    if (list is IChangeTrackingCollection tracking)
                        tracking.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// The child domain objects among this object's data members. A concurrent domain object
        /// is saved on its own, so a link to one (such as a payee's parent record) is not a child.
        /// </summary>
        internal IEnumerable<DomainObject> Children()
        {
            FieldInfo[] fields = ChildFields.GetOrAdd(GetType(), type => DataMemberFields(type)
                .Where(f => typeof(DomainObject).IsAssignableFrom(f.FieldType) && !typeof(ConcurrentDomainObject).IsAssignableFrom(f.FieldType))
                .ToArray());
            return fields.Select(f => f.GetValue(this)).OfType<DomainObject>();
        }

        private static IEnumerable<FieldInfo> DataMemberFields(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(DataMemberAttribute), false))
                        yield return field;
                }
            }
        }

        public DisableConstraintScope DisableConstraints()
        {
            return new DisableConstraintScope(this);
        }

        protected T GetProperty<T>(string propertyName, T value)
        {
            return value;
        }

        protected T GetProperty<T>(Expression<Func<T>> property, T value)
        {
            return value;
        }

        protected void SetProperty<T>(Expression<Func<T>> property, ref T field, T value)
        {
            SetProperty(MemberName(property), ref field, value);
        }

        /// <summary>
        /// Unless constraints are disabled, every validation attribute of the property must allow
        /// the write; the value is then stored and the object marked dirty if it changed.
        /// </summary>
        protected void SetProperty<T>(string propertyName, ref T field, T value)
        {
            if (_constraintsDisabled == 0)
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[propertyName];
                string reason;
                if (descriptor != null && !ValidationAttribute.AllowWrite(this, descriptor, out reason))
                    throw new InvalidOperationException(reason ?? string.Format("{0} cannot be changed.", propertyName));
            }

            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Hands out a collection as the property's type: the list itself, or a live view whose
        /// adds and removes reach it. Changes to it count toward IsDirty.
        /// </summary>
        protected TCollection GetCollectionProperty<TCollection, TItem>(Expression<Func<TCollection>> property, IList<TItem> list)
        {
            if (_collections == null)
                _collections = new Dictionary<string, IList>();
            _collections[MemberName(property)] = (IList)list;

            if (list is TCollection)
                return (TCollection)list;
            Type viewType = typeof(ListView<,>).MakeGenericType(typeof(TItem), typeof(TCollection).GetGenericArguments()[0]);
            return (TCollection)Activator.CreateInstance(viewType, list);
        }

        private static string MemberName(LambdaExpression property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        protected virtual IEnumerable<PropertyDescriptor> GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true).Cast<PropertyDescriptor>();
        }

        #region ICustomTypeDescriptor

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return new PropertyDescriptorCollection(GetProperties().ToArray());
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(GetProperties().Where(p => attributes == null || attributes.All(a => p.Attributes.Contains(a))).ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion

        /// <summary>
        /// Turns off the write constraints of one object until disposed; scopes nest.
        /// </summary>
        public sealed class DisableConstraintScope : IDisposable
        {
            private DomainObject _owner;

            internal DisableConstraintScope(DomainObject owner)
            {
                _owner = owner;
                Interlocked.Increment(ref owner._constraintsDisabled);
            }

            public void Dispose()
            {
                DomainObject owner = Interlocked.Exchange(ref _owner, null);
                if (owner != null)
                    Interlocked.Decrement(ref owner._constraintsDisabled);
            }
        }

        /// <summary>
        /// A list of TItem seen as a list of TOut; adds and removes reach the list underneath.
        /// </summary>
        private sealed class ListView<TItem, TOut> : IList<TOut>
            where TItem : TOut
        {
            private readonly IList<TItem> _list;

            public ListView(IList<TItem> list) { _list = list; }

            public TOut this[int index] { get { return _list[index]; } set { _list[index] = (TItem)value; } }
            public int Count { get { return _list.Count; } }
            public bool IsReadOnly { get { return _list.IsReadOnly; } }
            public void Add(TOut item) { _list.Add((TItem)item); }
            public void Clear() { _list.Clear(); }
            public bool Contains(TOut item) { return item is TItem && _list.Contains((TItem)item); }
            public void CopyTo(TOut[] array, int arrayIndex) { foreach (TItem item in _list) array[arrayIndex++] = item; }
            public IEnumerator<TOut> GetEnumerator() { return _list.Cast<TOut>().GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
            public int IndexOf(TOut item) { return item is TItem ? _list.IndexOf((TItem)item) : -1; }
            public void Insert(int index, TOut item) { _list.Insert(index, (TItem)item); }
            public bool Remove(TOut item) { return item is TItem && _list.Remove((TItem)item); }
            public void RemoveAt(int index) { _list.RemoveAt(index); }
        }
    }

    /// <summary>
    /// A domain object saved on its own, with an optimistic-lock version stamp.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
    public abstract class ConcurrentDomainObject : DomainObject
    {
        protected ConcurrentDomainObject(IServiceProvider site)
            : base(site)
        {
            IsNew = true;
        }

        [DataMember]
        public int VersionStamp { get; private set; }

        [DataMember]
        public bool IsNew { get; private set; }

        [DataMember]
        public string LastModifiedBy { get; private set; }

        [DataMember]
        public DateTime? LastModifiedOn { get; private set; }

        [OnSerializing]
        private void OnSerializingConcurrentDomainObject(StreamingContext context)
        {
            OnSerializing();
        }

        protected virtual void OnSerializing()
        {
        }

        protected virtual ApplyChangesResult OnBuildResult()
        {
            return new ApplyChangesResult(VersionStamp, LastModifiedBy, LastModifiedOn.GetValueOrDefault());
        }

        protected virtual void OnAcceptChanges(ApplyChangesResult result)
        {
            VersionStamp = result.VersionStamp;
            LastModifiedBy = result.LastModifiedBy;
            LastModifiedOn = result.LastModifiedOn;
            IsNew = false;
            AcceptChanges();
        }

        /// <summary>
        /// The result a save of this object answers with.
        /// </summary>
        public ApplyChangesResult BuildResult()
        {
            return OnBuildResult();
        }

        /// <summary>
        /// Takes a save's result: its stamps, no longer new, no changes pending.
        /// </summary>
        public void AcceptResult(ApplyChangesResult result)
        {
            OnAcceptChanges(result);
        }

        /// <summary>
        /// Stamps a save: the next version, by whom and when.
        /// </summary>
        public void StampSave(string user, DateTime on)
        {
            VersionStamp++;
            LastModifiedBy = user;
            LastModifiedOn = on;
        }
    }

    internal interface IChangeTrackingCollection
    {
        bool HasChanges { get; }

        void AcceptChanges();
    }

    /// <summary>
    /// A binding list that remembers removed items and whether it changed since the last accept.
    /// </summary>
    public class ChangeTrackingCollection<T> : BindingList<T>, IChangeTrackingCollection
    {
        private readonly List<T> _removedItems = new List<T>();
        private bool _hasChanges;

        public ChangeTrackingCollection(IEnumerable<T> items)
            : base(items.ToList())
        {
        }

        public IEnumerable<T> RemovedItems
        {
            get { return _removedItems; }
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
        }

        public void AcceptChanges()
        {
            _removedItems.Clear();
            _hasChanges = false;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _hasChanges = true;
        }

        protected override void SetItem(int index, T item)
        {
            _removedItems.Add(this[index]);
            base.SetItem(index, item);
            _hasChanges = true;
        }

        protected override void RemoveItem(int index)
        {
            _removedItems.Add(this[index]);
            base.RemoveItem(index);
            _hasChanges = true;
        }

        protected override void ClearItems()
        {
            _removedItems.AddRange(this);
            base.ClearItems();
            _hasChanges = true;
        }
    }
}
