// Stand-in for the host program (the Select client), which is not available here: its root
// object and service container, holding in memory the data that whoever starts it sets
// (profiles, users and grants, positions, states, notes), and loading modules the way the host
// does. It is not the host's own code.
namespace GarroTix.Select.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.Xml;
    using GarroTix.ClientModel.Exceptions;
    using GarroTix.ClientModel.Proxies;
    using GarroTix.Select.Client.Enumerations;
    using GarroTix.Select.Client.Notes;
    using GarroTix.Select.Client.Positions;
    using GarroTix.Select.Client.Profiles;
    using GarroTix.Select.Client.Runtime;
    using GarroTix.Select.Client.Security;

    public sealed class SelectServer : IServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <param name="serverAddress">The host's server address, such as http://localhost:8731/.</param>
        public SelectServer(string serverAddress)
        {
            Profiles = new ProfileManager();
            Security = new SecurityManager();
            Positions = new PositionManager();
            Enums = new EnumManager();
            Notes = new NotesStore();
            _services[typeof(SelectServer)] = this;
            _services[typeof(IProfileManager)] = Profiles;
            _services[typeof(ISecurityManager)] = Security;
            _services[typeof(IPositionManager)] = Positions;
            _services[typeof(IEnumManager)] = Enums;
            _services[typeof(INotesProvider)] = new NotesProvider(Notes, this);
            _services[typeof(IClientProxyBindings)] = new ClientProxyBindings(serverAddress);
            _services[typeof(IExceptionHandlerManager)] = new ExceptionHandlerManager();
        }

        public ProfileManager Profiles { get; private set; }

        public SecurityManager Security { get; private set; }

        public PositionManager Positions { get; private set; }

        public EnumManager Enums { get; private set; }

        public NotesStore Notes { get; private set; }

        /// <summary>
        /// Creates each service that the module's SelectService attributes name, with this host
        /// as its site, initializes it and serves it.
        /// </summary>
        public void LoadModule(Assembly module)
        {
            foreach (SelectServiceAttribute service in module.GetCustomAttributes<SelectServiceAttribute>())
            {
                object implementation = Activator.CreateInstance(service.ImplementationType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
                SelectServerObject serverObject = implementation as SelectServerObject;
                if (serverObject != null)
                    serverObject.Initialize();
                _services[service.ServiceType] = implementation;
            }
        }

        public object GetService(Type serviceType)
        {
            object service;
            return _services.TryGetValue(serviceType, out service) ? service : null;
        }
    }

    public sealed class ProfileManager : IProfileManager
    {
        private readonly List<IProfile> _profiles = new List<IProfile>();

        public IProfile ActiveProfile { get; set; }

        public IEnumerable<IProfileInfo> Profiles
        {
            get { return _profiles; }
        }

        public void Add(IProfile profile)
        {
            _profiles.Add(profile);
        }

        public IProfile GetProfile(Guid id)
        {
            return _profiles.FirstOrDefault(p => p.ID == id);
        }
    }

    /// <summary>
    /// The users and groups, the current user and the permissions granted to it.
    /// </summary>
    public sealed class SecurityManager : ISecurityManager
    {
        private readonly List<ISecurityIdentity> _identities = new List<ISecurityIdentity>();
        private readonly HashSet<Tuple<Guid, Guid>> _grants = new HashSet<Tuple<Guid, Guid>>();

        public ISecurityIdentity CurrentUser { get; set; }

        public IEnumerable<ISecurityIdentity> Identities
        {
            get { return _identities; }
        }

        public void Add(ISecurityIdentity identity)
        {
            _identities.Add(identity);
        }

        public void Grant(Guid descriptor, Guid permission)
        {
            _grants.Add(Tuple.Create(descriptor, permission));
        }

        public void Revoke(Guid descriptor, Guid permission)
        {
            _grants.Remove(Tuple.Create(descriptor, permission));
        }

        public bool HasPermission(Guid descriptor, Guid permission)
        {
            return _grants.Contains(Tuple.Create(descriptor, permission));
        }
    }

    public sealed class PositionManager : IPositionManager
    {
        private readonly List<IPosition> _positions = new List<IPosition>();

        public IEnumerable<IPosition> Positions
        {
            get { return _positions; }
        }

        public void Add(IPosition position)
        {
            _positions.Add(position);
        }
    }

    public sealed class EnumManager : IEnumManager
    {
        private readonly Dictionary<Type, object> _values = new Dictionary<Type, object>();

        public void Register<T>(params T[] values)
        {
            _values[typeof(T)] = values;
        }

        public IEnumeration<T> GetEnum<T>()
        {
            object values;
            return new Enumeration<T>(_values.TryGetValue(typeof(T), out values) ? (T[])values : new T[0]);
        }

        private sealed class Enumeration<T> : IEnumeration<T>
        {
            public Enumeration(IEnumerable<T> values)
            {
                Values = values;
            }

            public IEnumerable<T> Values { get; private set; }
        }
    }

    /// <summary>
    /// The one store of notes that the client's notes provider and the server share; each reads
    /// its own copies.
    /// </summary>
    public sealed class NotesStore
    {
        private readonly object _lock = new object();
        private readonly List<Note> _notes = new List<Note>();

        public void Save(Note note)
        {
            lock (_lock)
            {
                int index = _notes.FindIndex(n => n.ID == note.ID);
                Note copy = Copy(note, null);
                if (index < 0)
                    _notes.Add(copy);
                else
                    _notes[index] = copy;
            }
        }

        public void Remove(Guid noteID)
        {
            lock (_lock)
                _notes.RemoveAll(n => n.ID == noteID);
        }

        public void RemoveOwner(ObjectIdentifier owner)
        {
            lock (_lock)
                _notes.RemoveAll(n => n.Owner.Equals(owner));
        }

        internal List<Note> Read(ObjectIdentifier owner, IServiceProvider site)
        {
            lock (_lock)
                return _notes.Where(n => n.Owner.Equals(owner)).Select(n => Copy(n, site)).ToList();
        }

        private static Note Copy(Note note, IServiceProvider site)
        {
            return new Note(site, note.Owner, note.ID, note.Content, note.IsInternal);
        }
    }

    internal sealed class NotesProvider : INotesProvider
    {
        private readonly NotesStore _store;
        private readonly IServiceProvider _site;

        public NotesProvider(NotesStore store, IServiceProvider site)
        {
            _store = store;
            _site = site;
        }

        public IEnumerable<INote> GetNotes(ObjectIdentifier owner)
        {
            return _store.Read(owner, _site);
        }
    }

    /// <summary>
    /// Proxies talk SOAP 1.1 over HTTP to the host's server address plus the endpoint's Guid.
    /// </summary>
    internal sealed class ClientProxyBindings : IClientProxyBindings
    {
        private readonly Uri _serverAddress;
        private readonly Dictionary<Type, Func<IServiceProvider, object>> _proxies = new Dictionary<Type, Func<IServiceProvider, object>>();

        public ClientProxyBindings(string serverAddress)
        {
            _serverAddress = new Uri(serverAddress);
        }

        public void Bind<TContract, TProxy>(Guid entryGuid, Guid endpointGuid)
            where TContract : class
            where TProxy : ClientProxy<TContract>
        {
            Lazy<ChannelFactory<TContract>> factory = new Lazy<ChannelFactory<TContract>>(() => new ChannelFactory<TContract>(
                new BasicHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024, ReaderQuotas = XmlDictionaryReaderQuotas.Max },
                new EndpointAddress(new Uri(_serverAddress, endpointGuid.ToString()))));
            lock (_proxies)
            {
                if (!_proxies.ContainsKey(typeof(TProxy)))
                    _proxies[typeof(TProxy)] = site => Activator.CreateInstance(typeof(TProxy), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { site, factory.Value }, null);
            }
        }

        public TProxy CreateProxy<TProxy>(IServiceProvider site)
        {
            Func<IServiceProvider, object> create;
            lock (_proxies)
            {
                if (!_proxies.TryGetValue(typeof(TProxy), out create))
                    throw new InvalidOperationException(string.Format("No binding for the proxy {0}.", typeof(TProxy).Name));
            }

            return (TProxy)create(site);
        }
    }

    internal sealed class ExceptionHandlerManager : IExceptionHandlerManager
    {
        private readonly List<Tuple<Type, IExceptionHandler>> _handlers = new List<Tuple<Type, IExceptionHandler>>();

        public void Register<TException>(IExceptionHandler handler)
            where TException : Exception
        {
            lock (_handlers)
                _handlers.Add(Tuple.Create(typeof(TException), handler));
        }

        public bool Process(ref Exception exception)
        {
            List<Tuple<Type, IExceptionHandler>> handlers;
            lock (_handlers)
                handlers = _handlers.ToList();
            foreach (Tuple<Type, IExceptionHandler> handler in handlers)
            {
                if (handler.Item1.IsInstanceOfType(exception) && handler.Item2.Process(ref exception))
                    return true;
            }

            return false;
        }
    }
}
