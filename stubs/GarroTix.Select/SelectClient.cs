// Stand-in for the host program's client services (GarroTix.Select.Client and the order
// tracking items): the contracts src/ calls and the plain data classes the host fills them with.
// Written from src/'s calls; it is not the host's own code.
namespace GarroTix.Select.Client
{
    using System;
    using System.Runtime.Serialization;

    public enum LicensedProduct
    {
        EliminateRiskPowerPackGarroTix,
    }

    public static class Constants
    {
        /// <summary>
        /// The security descriptor of the system itself, which system-wide permissions are
        /// granted on.
        /// </summary>
        public static readonly Guid SystemDescriptor = new Guid("5E0C1D2A-6B1F-4C57-9E0A-2F4B7C3D8A10");
    }

    /// <summary>
    /// Names a service that a module offers its host, and the class that implements it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class SelectServiceAttribute : Attribute
    {
        public SelectServiceAttribute(Type serviceType, Type implementationType)
        {
            ServiceType = serviceType;
            ImplementationType = implementationType;
        }

        public Type ServiceType { get; private set; }

        public Type ImplementationType { get; private set; }
    }

    /// <summary>
    /// An object of the host: its type's Guid and its own ID.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/2011/07")]
    public struct ObjectIdentifier : IEquatable<ObjectIdentifier>
    {
        [DataMember(Name = "TypeID")]
        private Guid _typeID;

        [DataMember(Name = "ID")]
        private Guid _id;

        public ObjectIdentifier(Guid typeID, Guid id)
        {
            _typeID = typeID;
            _id = id;
        }

        public bool Equals(ObjectIdentifier other)
        {
            return _typeID == other._typeID && _id == other._id;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectIdentifier && Equals((ObjectIdentifier)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(_typeID, _id);
        }
    }
}

namespace GarroTix.Select.Client.Runtime
{
    using System;
    using System.ComponentModel;
    using GarroTix.ClientModel.Proxies;

    /// <summary>
    /// A module's object that the host creates with itself as the site and then initializes.
    /// </summary>
    public abstract class SelectServerObject : IServiceProvider
    {
        private readonly IServiceProvider _site;

        protected SelectServerObject(IServiceProvider site)
        {
            _site = site;
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return _site.GetService(serviceType);
        }

        public T GetService<T>()
        {
            return (T)_site.GetService(typeof(T));
        }

        public T GetClientProxy<T>()
        {
            return GetService<IClientProxyBindings>().CreateProxy<T>(this);
        }

        protected virtual void OnInitialize()
        {
        }

        internal void Initialize()
        {
            OnInitialize();
        }

        /// <summary>
        /// Stand-in for the host's licence service, which is not available here: it always
        /// refuses. No setting or caller can make it grant a licence.
        /// </summary>
        protected void AcquireLicense(LicensedProduct product)
        {
            throw new LicenseException(GetType(), this, string.Format("No licence is available for {0}.", product));
        }
    }
}

namespace GarroTix.Select.Client.Profiles
{
    using System;
    using System.Collections.Generic;

    public interface IProfileInfo
    {
        Guid ID { get; }
    }

    public interface IProfile : IProfileInfo
    {
        /// <summary>
        /// A setting of the profile, or null when it has none by that name.
        /// </summary>
        object this[string name] { get; }
    }

    public interface IProfileManager
    {
        IProfile ActiveProfile { get; }

        IEnumerable<IProfileInfo> Profiles { get; }

        IProfile GetProfile(Guid id);
    }

    /// <summary>
    /// Identifies a profile in query sources.
    /// </summary>
    public struct ProfileIdentifier
    {
    }

    public class Profile : IProfile
    {
        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();

        public Profile(Guid id)
        {
            ID = id;
        }

        public Guid ID { get; private set; }

        public object this[string name]
        {
            get { object value; return _settings.TryGetValue(name, out value) ? value : null; }
            set { _settings[name] = value; }
        }
    }
}

namespace GarroTix.Select.Client.Security
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public interface ISecurityIdentity
    {
        Guid ID { get; }

        string Name { get; }

        string FullName { get; }

        bool IsGroup { get; }

        bool Deleted { get; }

        bool Enabled { get; }

        bool IsSystem { get; }
    }

    public interface ISecurityManager
    {
        IEnumerable<ISecurityIdentity> Identities { get; }

        bool HasPermission(Guid descriptor, Guid permission);
    }

    public class SecurityIdentity : ISecurityIdentity
    {
        public SecurityIdentity(Guid id, string name, string fullName)
        {
            ID = id;
            Name = name;
            FullName = fullName;
            Enabled = true;
        }

        public Guid ID { get; private set; }

        public string Name { get; private set; }

        public string FullName { get; private set; }

        public bool IsGroup { get; set; }

        public bool Deleted { get; set; }

        public bool Enabled { get; set; }

        public bool IsSystem { get; set; }
    }

    /// <summary>
    /// An identity as query results carry it.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/security/2011/07")]
    public struct SecurityIdentifier
    {
        public SecurityIdentifier(Guid id, string name, string fullName)
        {
            ID = id;
            Name = name;
            FullName = fullName;
        }

        [DataMember]
        public Guid ID { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string FullName { get; private set; }
    }
}

namespace GarroTix.Select.Client.Positions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GarroTix.Select.Client.Security;

    public interface IPosition
    {
        Guid ID { get; }
    }

    public interface IPositionManager
    {
        IEnumerable<IPosition> Positions { get; }
    }

    /// <summary>
    /// A position and the identities that hold it.
    /// </summary>
    public class Position : IPosition
    {
        public Position(Guid id, params Guid[] holderIDs)
        {
            ID = id;
            HolderIDs = new HashSet<Guid>(holderIDs);
        }

        public Guid ID { get; private set; }

        public ISet<Guid> HolderIDs { get; private set; }
    }

    public static class PositionExtensions
    {
        public static IEnumerable<ISecurityIdentity> HavingPosition(this IEnumerable<ISecurityIdentity> identities, IPosition position)
        {
            Position held = position as Position;
            return identities.Where(i => held != null && held.HolderIDs.Contains(i.ID));
        }
    }
}

namespace GarroTix.Select.Client.Enumerations
{
    using System.Collections.Generic;

    public interface IState
    {
        string Code { get; }

        string Description { get; }

        int Value { get; }
    }

    public interface IEnumeration<T>
    {
        IEnumerable<T> Values { get; }
    }

    public interface IEnumManager
    {
        IEnumeration<T> GetEnum<T>();
    }

    public class State : IState
    {
        public State(string code, string description, int value)
        {
            Code = code;
            Description = description;
            Value = value;
        }

        public string Code { get; private set; }

        public string Description { get; private set; }

        public int Value { get; private set; }
    }

    public static class EnumerationExtensions
    {
        /// <summary>
        /// True when a value was chosen: not null and with a code.
        /// </summary>
        public static bool HasValue(this IState value)
        {
            return value != null && !string.IsNullOrEmpty(value.Code);
        }
    }
}

namespace GarroTix.Select.Client.Notes
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GarroTix.ClientModel;

    public interface INote
    {
        Guid ID { get; }

        string Content { get; set; }

        bool IsInternal { get; set; }

        bool IsEditable { get; }
    }

    public interface INotesContainer
    {
        IList<INote> Notes { get; }

        INote NewNote();

        INote CopyNote(INote note);

        bool NotesAreEditable { get; }
    }

    public interface INotesProvider
    {
        IEnumerable<INote> GetNotes(ObjectIdentifier owner);
    }

    /// <summary>
    /// A note on an object of the host. Whoever holds it can make it uneditable through
    /// CheckEditability.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/notes/2011/07")]
    public class Note : DomainObject, INote
    {
        [DataMember(Name = "ID")]
        private Guid _id;

        [DataMember(Name = "Owner")]
        private ObjectIdentifier _owner;

        [DataMember(Name = "Content")]
        private string _content;

        [DataMember(Name = "IsInternal")]
        private bool _isInternal;

        public Note(IServiceProvider site, ObjectIdentifier owner)
            : this(site, owner, Guid.NewGuid(), null, false)
        {
        }

        internal Note(IServiceProvider site, ObjectIdentifier owner, Guid id, string content, bool isInternal)
            : base(site)
        {
            _id = id;
            _owner = owner;
            _content = content;
            _isInternal = isInternal;
        }

        public event EventHandler<EditabilityEventArgs> CheckEditability;

        public Guid ID { get { return _id; } }

        public ObjectIdentifier Owner { get { return _owner; } }

        public string Content
        {
            get { return GetProperty("Content", _content); }
            set { SetProperty("Content", ref _content, value); }
        }

        public bool IsInternal
        {
            get { return GetProperty("IsInternal", _isInternal); }
            set { SetProperty("IsInternal", ref _isInternal, value); }
        }

        public bool IsEditable
        {
            get
            {
                EditabilityEventArgs e = new EditabilityEventArgs();
                EventHandler<EditabilityEventArgs> handler = CheckEditability;
                if (handler != null)
                    handler(this, e);
                return e.IsEditable;
            }
        }

        public sealed class EditabilityEventArgs : EventArgs
        {
            internal EditabilityEventArgs()
            {
                IsEditable = true;
            }

            public bool IsEditable { get; private set; }

            public void MarkUneditable()
            {
                IsEditable = false;
            }
        }
    }
}

namespace GarroTix.Select.Client.Queries
{
    using System;

    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class QueryResultContractAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class QueryResultMemberAttribute : Attribute
    {
        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public int DefaultPosition { get; set; }

        public int DefaultWidth { get; set; }
    }

    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class QuerySourceContractAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class QuerySourceMemberAttribute : Attribute
    {
        public string Name { get; set; }
    }
}

namespace GarroTix.Select.Client.Validations
{
    using GarroTix.ClientModel.Validations;

    /// <summary>
    /// An SSN (999-99-9999) or a TIN (99-9999999); an empty value passes.
    /// </summary>
    public sealed class TaxIDValidationAttribute : PatternMatchAttribute
    {
        public TaxIDValidationAttribute()
            : base(@"^(\d{3}-\d{2}-\d{4}|\d{2}-\d{7})$")
        {
            Message = "The tax ID must be an SSN (999-99-9999) or a TIN (99-9999999).";
        }
    }
}

namespace GarroTix.OrderTracking.Client.Orders
{
    using System.Collections.Generic;

    /// <summary>
    /// An item of an order (the order, a seller, an address...) whose values are read by name.
    /// </summary>
    public interface IOrderItem
    {
        dynamic this[string name] { get; }
    }

    /// <summary>
    /// An order item that the host fills by name; a name it has no value for reads as null.
    /// </summary>
    public class OrderItem : IOrderItem
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public dynamic this[string name]
        {
            get { object value; return _values.TryGetValue(name, out value) ? value : null; }
            set { _values[name] = value; }
        }
    }
}
