// Stand-in for the host server's transport, which is not available here: a SOAP 1.1 endpoint
// over HttpListener that answers the WCF client of a service contract the way BasicHttpBinding
// expects. It is not the host's own code.
namespace GarroTix.Select.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml;
    using GarroTix.ClientModel;

    /// <summary>
    /// Starts an HttpListener at the given address when constructed, and a background loop answers
    /// its requests one at a time until Dispose closes the listener. Serve maps each operation's
    /// input action to the operation and its service object. Answer looks up the SOAPAction header
    /// with its quotes trimmed, and Invoke reads the wrapped parts in index order, having first set
    /// DomainObject.DeserializationSite to the site. Invoke then calls the method and writes the
    /// wrapped return value. Any exception gives status 500 and a SOAP fault with
    /// TargetInvocationException unwrapped; a FaultException gives faultcode Client, and a declared
    /// FaultException&lt;T&gt; also writes its detail.
    /// </summary>
    public sealed class SoapEndpoint : IDisposable
    {
        private const string Envelope = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly IServiceProvider _site;
        private readonly Dictionary<string, Tuple<OperationDescription, object>> _operations = new Dictionary<string, Tuple<OperationDescription, object>>();

        /// <param name="serverAddress">The address it listens at, such as http://localhost:8731/.</param>
        /// <param name="site">The site that domain objects in requests receive.</param>
        public SoapEndpoint(string serverAddress, IServiceProvider site)
        {
            _site = site;
            _listener.Prefixes.Add(serverAddress);
            _listener.Start();
            Task.Run(Listen);
        }

        /// <summary>
        /// Answers the operations of the contract with the service object.
        /// </summary>
        public void Serve(Type contract, object service)
        {
            lock (_operations)
            {
                foreach (OperationDescription operation in ContractDescription.GetContract(contract).Operations)
                    _operations[operation.Messages[0].Action] = Tuple.Create(operation, service);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Tuple<OperationDescription, object> operation;
            lock (_operations)
                _operations.TryGetValue((context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"'), out operation);

            using (HttpListenerResponse response = context.Response)
            {
                response.ContentType = "text/xml; charset=utf-8";
                using (XmlWriter writer = XmlWriter.Create(response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("s", "Envelope", Envelope);
                    writer.WriteStartElement("s", "Body", Envelope);
                    try
                    {
                        if (operation == null)
                            throw new ActionNotSupportedException(string.Format("No operation answers {0}.", context.Request.Headers["SOAPAction"]));
                        Invoke(operation.Item1, operation.Item2, context.Request, writer);
                    }
                    catch (Exception error)
                    {
                        response.StatusCode = 500;
                        WriteFault(operation == null ? null : operation.Item1, error is TargetInvocationException ? error.InnerException : error, writer);
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Reads the wrapped parameters, calls the service and writes the wrapped result.
        /// </summary>
        private void Invoke(OperationDescription operation, object service, HttpListenerRequest request, XmlWriter writer)
        {
            MessageDescription input = operation.Messages[0];
            MessageDescription output = operation.Messages[1];
            object[] arguments;
            DomainObject.DeserializationSite.Value = _site;
            using (XmlReader reader = XmlReader.Create(request.InputStream))
            {
                reader.ReadToFollowing("Body", Envelope);
                reader.ReadStartElement("Body", Envelope);
                reader.MoveToContent();
                reader.ReadStartElement(input.Body.WrapperName, input.Body.WrapperNamespace);
                arguments = input.Body.Parts.OrderBy(p => p.Index).Select(part =>
                {
                    reader.MoveToContent();
                    return new DataContractSerializer(part.Type, part.Name, part.Namespace).ReadObject(reader);
                }).ToArray();
            }

            object result = operation.SyncMethod.Invoke(service, arguments);

            writer.WriteStartElement(output.Body.WrapperName, output.Body.WrapperNamespace);
            MessagePartDescription returnValue = output.Body.ReturnValue;
            if (returnValue != null && returnValue.Type != typeof(void))
                new DataContractSerializer(returnValue.Type, returnValue.Name, returnValue.Namespace).WriteObject(writer, result);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A SOAP 1.1 fault; a FaultException&lt;TDetail&gt; that the operation declares carries
        /// its detail under the fault contract's name and namespace.
        /// </summary>
        private static void WriteFault(OperationDescription operation, Exception error, XmlWriter writer)
        {
            writer.WriteStartElement("s", "Fault", Envelope);
            writer.WriteElementString("faultcode", "s:" + (error is FaultException ? "Client" : "Server"));
            writer.WriteStartElement("faultstring");
            writer.WriteAttributeString("xml", "lang", null, "en-US");
            writer.WriteString(error is FaultException ? ((FaultException)error).Reason.ToString() : error.Message);
            writer.WriteEndElement();

            Type errorType = error.GetType();
            if (operation != null && errorType.IsGenericType && errorType.GetGenericTypeDefinition() == typeof(FaultException<>))
            {
                FaultDescription fault = operation.Faults.FirstOrDefault(f => f.DetailType == errorType.GetGenericArguments()[0]);
                if (fault != null)
                {
                    writer.WriteStartElement("detail");
                    new DataContractSerializer(fault.DetailType, fault.Name, fault.Namespace).WriteObject(writer, errorType.GetProperty("Detail").GetValue(error));
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
    }
}
