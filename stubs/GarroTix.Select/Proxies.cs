// Stand-in for the host's client framework (GarroTix.ClientModel.Proxies and .Exceptions): save
// results, WCF client proxies and the exception handlers they report through, written from
// src/'s calls.
namespace GarroTix.ClientModel.Proxies
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using GarroTix.ClientModel.Exceptions;

    /// <summary>
    /// What the server answers for each saved object.
    /// </summary>
    [DataContract(Namespace = "http://schemas.elnelia.com/select/clientmodel/2011/07")]
    public class ApplyChangesResult
    {
        public ApplyChangesResult(int versionStamp, string lastModifiedBy, DateTime lastModifiedOn)
        {
            VersionStamp = versionStamp;
            LastModifiedBy = lastModifiedBy;
            LastModifiedOn = lastModifiedOn;
        }

        [DataMember]
        public int VersionStamp { get; private set; }

        [DataMember]
        public string LastModifiedBy { get; private set; }

        [DataMember]
        public DateTime LastModifiedOn { get; private set; }
    }

    /// <summary>
    /// Binds a service contract to its client proxy and the server endpoint, and makes proxies.
    /// </summary>
    public interface IClientProxyBindings
    {
        void Bind<TContract, TProxy>(Guid entryGuid, Guid endpointGuid)
            where TContract : class
            where TProxy : ClientProxy<TContract>;

        TProxy CreateProxy<TProxy>(IServiceProvider site);
    }

    /// <summary>
    /// A client of one service contract over a real WCF channel. Errors go through the site's
    /// exception handlers, and what comes out of them is thrown.
    /// </summary>
    public abstract class ClientProxy<T> : IDisposable
        where T : class
    {
        private readonly IServiceProvider _site;
        private readonly ChannelFactory<T> _factory;
        private T _channel;

        protected ClientProxy(IServiceProvider site, ChannelFactory<T> factory)
        {
            _site = site;
            _factory = factory;
        }

        /// <summary>
        /// Domain objects that the channel's replies carry get this proxy's site.
        /// </summary>
        protected T Channel
        {
            get
            {
                DomainObject.DeserializationSite.Value = _site;
                return _channel ?? (_channel = _factory.CreateChannel());
            }
        }

        protected void Abort()
        {
            ICommunicationObject channel = _channel as ICommunicationObject;
            if (channel != null)
                channel.Abort();
        }

        protected void HandleFaultException(FaultException exception)
        {
            Handle(exception);
        }

        protected void HandleCommunicationException(CommunicationException exception)
        {
            Handle(exception);
        }

        protected void HandleTimeoutException(TimeoutException exception)
        {
            Handle(exception);
        }

        private void Handle(Exception exception)
        {
            Exception result = exception;
            IExceptionHandlerManager handlers = _site.GetService<IExceptionHandlerManager>();
            if (handlers != null)
                handlers.Process(ref result);
            if (result == exception)
                ExceptionDispatchInfo.Capture(exception).Throw();
            throw result;
        }

        public void Dispose()
        {
            ICommunicationObject channel = _channel as ICommunicationObject;
            if (channel == null)
                return;
            try
            {
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
            catch (CommunicationException)
            {
                channel.Abort();
            }
            catch (TimeoutException)
            {
                channel.Abort();
            }
        }
    }
}

namespace GarroTix.ClientModel.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    public interface IExceptionHandler
    {
        /// <summary>
        /// Returns true when it handled the exception, which it may replace.
        /// </summary>
        bool Process(ref Exception exception);
    }

    public interface IExceptionHandlerManager
    {
        void Register<TException>(IExceptionHandler handler)
            where TException : Exception;

        /// <summary>
        /// Runs the handlers registered for the exception's type until one handles it.
        /// </summary>
        bool Process(ref Exception exception);
    }

    [DataContract(Namespace = "http://schemas.elnelia.com/select/exceptions/2011/09")]
    public class ServiceFault
    {
    }

    [DataContract(Namespace = "http://schemas.elnelia.com/select/exceptions/2011/09")]
    public class OptimisticLockViolationFault
    {
    }
}
