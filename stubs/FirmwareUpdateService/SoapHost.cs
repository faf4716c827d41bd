// Stand-in for the host of the firmware-update web service (WCF, SOAP 1.1 over HTTP): an HttpListener on
// 127.0.0.1 that answers one service contract. Requests are read and replies written by the formatters
// that the contract's own WCF client builds (they serve both sides of a call); the operation named by the
// SOAPAction header runs as the handler's method of the operation's name. A thrown exception is answered
// as a SOAP fault, which the client raises as a FaultException.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace FirmwareUpdateService
{
    public class SoapHost : IDisposable, IEndpointBehavior
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _handler;
        private readonly Dictionary<string, ClientOperation> _operations = new Dictionary<string, ClientOperation>();

        public Uri Address { get; }

        public SoapHost(Type contract, object handler, Uri address)
        {
            _handler = handler;
            Address = address;
            var factory = (ChannelFactory)Activator.CreateInstance(typeof(ChannelFactory<>).MakeGenericType(contract), new BasicHttpBinding(), new EndpointAddress(address));
            factory.Endpoint.EndpointBehaviors.Add(this);
            factory.Open();
            _listener.Prefixes.Add(address.GetLeftPart(UriPartial.Authority) + "/");
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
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
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                var action = context.Request.Headers["SOAPAction"]?.Trim('"') ?? "";
                var method = _operations.TryGetValue(action, out var operation) ? _handler.GetType().GetMethod(operation.Name) : null;
                if (method == null)
                    throw new ActionNotSupportedException("The stand-in service does not answer " + action);
                var request = Message.CreateMessage(XmlDictionaryReader.CreateTextReader(context.Request.InputStream, XmlDictionaryReaderQuotas.Max), int.MaxValue, MessageVersion.Soap11);
                var parameters = new object[operation.SyncMethod.GetParameters().Length];
                Formatter(operation, "DeserializeRequest").Invoke(operation.Formatter, new object[] { request, parameters });
                object result;
                lock (_handler)
                    result = method.Invoke(_handler, parameters);
                if (operation.IsOneWay)
                {
                    context.Response.StatusCode = (int)HttpStatusCode.Accepted;
                    context.Response.ContentLength64 = 0;
                }
                else
                {
                    var reply = (Message)Formatter(operation, "SerializeReply").Invoke(operation.Formatter, new object[] { MessageVersion.Soap11, new object[0], result });
                    // Over HTTP the reply's action travels in no header (the transport drops it from SOAP 1.1 messages).
                    reply.Headers.Action = null;
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    using (var writer = XmlDictionaryWriter.CreateTextWriter(context.Response.OutputStream, Encoding.UTF8, false))
                        reply.WriteMessage(writer);
                }
            }
            catch (Exception e)
            {
                // The client library has no public way to build a fault message, so the SOAP 1.1 fault is written as it stands.
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                context.Response.ContentType = "text/xml; charset=utf-8";
                using (var writer = XmlWriter.Create(context.Response.OutputStream))
                {
                    writer.WriteStartElement("s", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                    writer.WriteStartElement("s", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                    writer.WriteStartElement("s", "Fault", "http://schemas.xmlsoap.org/soap/envelope/");
                    writer.WriteElementString("faultcode", "s:Client");
                    writer.WriteElementString("faultstring", ((e as TargetInvocationException)?.InnerException ?? e).Message);
                }
            }
            context.Response.Close();
        }

        // The client's formatter also implements the dispatch side (IDispatchMessageFormatter), which the
        // client library does not make public.
        private static MethodInfo Formatter(ClientOperation operation, string name)
        {
            return operation.Formatter.GetType().GetInterface("IDispatchMessageFormatter").GetMethod(name);
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            foreach (var operation in clientRuntime.ClientOperations)
                _operations[operation.Action] = operation;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        public void Validate(ServiceEndpoint endpoint) { }
    }
}
