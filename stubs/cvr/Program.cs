// Stand-in for the CVR web services for local runs and tests: hosts LegalUnitSearch,
// LegalUnitGet, ProductionUnitSearch and ProductionUnitGet on http://127.0.0.1:PORT/.
// Usage: mono cvr.exe [PORT [DATAFILE]]   (defaults 8731 and units.xml beside the program)
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using talrenix.dk.Transportlag.TSCVRLUG30;
using talrenix.dk.Transportlag.TSCVRLUS30;
using talrenix.dk.Transportlag.TSCVRPUG30;
using talrenix.dk.Transportlag.TSCVRPUS30;

namespace CvrStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "units.xml");
            CvrServices services = new CvrServices(dataFile);
            string baseAddress = "http://127.0.0.1:" + port + "/";

            // One host per service: Mono's WCF does not dispatch requests when one host has
            // several HTTP endpoints.
            Open(services, typeof(LegalUnitSearchPortType), baseAddress + "LegalUnitSearch");
            Open(services, typeof(LegalUnitGetPortType), baseAddress + "LegalUnitGet");
            Open(services, typeof(ProductionUnitSearchPortType), baseAddress + "ProductionUnitSearch");
            Open(services, typeof(ProductionUnitGetPortType), baseAddress + "ProductionUnitGet");

            Console.WriteLine("listening");
            Console.Out.Flush();

            // Runs until the process is killed.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void Open(CvrServices services, Type contract, string address)
        {
            ServiceHost host = new ServiceHost(services);
            host.AddServiceEndpoint(contract, new BasicHttpBinding(), address);
            host.Description.Behaviors.Add(new FaultBehavior());
            host.Open();
        }
    }

    // Sends a FaultException as the fault it describes; Mono would make it an InternalServiceFault.
    public class FaultBehavior : IServiceBehavior, IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            FaultException faultException = error as FaultException;
            if (faultException != null)
            {
                fault = Message.CreateMessage(version, faultException.CreateMessageFault(), faultException.Action);
            }
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcherBase dispatcher in host.ChannelDispatchers)
            {
                ((ChannelDispatcher)dispatcher).ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }
}
