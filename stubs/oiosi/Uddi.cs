// Stand-in for the dk.gov.oiosi library's UDDI lookup: RegistryLookupClient reads a registry
// document (registry.xml beside this file shows its form) from a file path or an http URL instead
// of asking a UDDI registry, and answers with the endpoints registered in it.
using System;
using System.Collections.Generic;
using System.Xml;
using dk.gov.oiosi.addressing;
using dk.gov.oiosi.saml;

namespace dk.gov.oiosi.uddi
{
    public abstract class UddiId
    {
        public string ID { get; private set; }

        protected UddiId(string id)
        {
            ID = id;
        }
    }

    public class UddiGuidId : UddiId
    {
        public UddiGuidId(string id, bool isUddiPrefixed)
            : base(id)
        {
        }
    }

    public class UddiConfig
    {
    }

    public class Registry
    {
        public List<string> Endpoints { get; set; }
    }

    public class LookupRegistryFallbackConfig
    {
        public List<Registry> PrioritizedRegistryList { get; set; }
    }

    public class LookupParameters
    {
        public Identifier Identifier { get; private set; }
        public UddiId ServiceId { get; private set; }
        public List<EndpointAddressTypeCode> AcceptedTransportProtocols { get; private set; }

        public LookupParameters(Identifier identifier, UddiId serviceId, List<EndpointAddressTypeCode> acceptedTransportProtocols)
        {
            Identifier = identifier;
            ServiceId = serviceId;
            AcceptedTransportProtocols = acceptedTransportProtocols;
        }
    }

    public class ProcessRoleDefinition
    {
        public string Name { get; set; }
        public UddiId ProcessDefinitionId { get; set; }
    }

    public class UddiLookupResponse
    {
        public EndpointAddress EndpointAddress { get; set; }
        public CertificateSubject CertificateSubjectSerialNumber { get; set; }
        public List<ProcessRoleDefinition> Processes { get; set; }
        public List<ProcessRoleDefinition> ProcessRoles { get; set; }
    }

    public class RegistryLookupClient
    {
        private readonly LookupRegistryFallbackConfig config;

        public RegistryLookupClient(LookupRegistryFallbackConfig config)
        {
            this.config = config;
        }

        public List<UddiLookupResponse> Lookup(LookupParameters parameters)
        {
            XmlDocument registry = ReadRegistry();
            List<UddiLookupResponse> result = new List<UddiLookupResponse>();
            foreach (XmlElement endpoint in registry.SelectNodes("/Registry/Endpoint"))
            {
                if (!string.Equals(endpoint.GetAttribute("keyType"), parameters.Identifier.KeyType, StringComparison.OrdinalIgnoreCase)
                    || endpoint.GetAttribute("key") != parameters.Identifier.Value
                    || !ServesDocumentType(endpoint, parameters.ServiceId.ID)
                    || !parameters.AcceptedTransportProtocols.Contains((EndpointAddressTypeCode)Enum.Parse(typeof(EndpointAddressTypeCode), endpoint.GetAttribute("addressType"))))
                {
                    continue;
                }
                UddiLookupResponse response = new UddiLookupResponse();
                response.EndpointAddress = new EndpointAddress(endpoint.GetAttribute("address"));
                response.CertificateSubjectSerialNumber = new CertificateSubject(endpoint.GetAttribute("certificateSubject"));
                response.Processes = ReadProcesses(endpoint, "Process");
                response.ProcessRoles = ReadProcesses(endpoint, "ProcessRole");
                result.Add(response);
            }
            return result;
        }

        // The first registry document that can be read, in the order of the prioritised list.
        private XmlDocument ReadRegistry()
        {
            string errors = "";
            foreach (Registry registry in config.PrioritizedRegistryList)
            {
                foreach (string url in registry.Endpoints)
                {
                    try
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(url);
                        return document;
                    }
                    catch (Exception ex)
                    {
                        errors += " " + url + ": " + ex.Message;
                    }
                }
            }
            throw new Exception("No UDDI registry could be read." + errors);
        }

        private static bool ServesDocumentType(XmlElement endpoint, string documentTypeId)
        {
            foreach (XmlElement documentType in endpoint.SelectNodes("DocumentType"))
            {
                if (string.Equals(documentType.InnerText, documentTypeId, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static List<ProcessRoleDefinition> ReadProcesses(XmlElement endpoint, string elementName)
        {
            List<ProcessRoleDefinition> processes = new List<ProcessRoleDefinition>();
            foreach (XmlElement process in endpoint.SelectNodes(elementName))
            {
                ProcessRoleDefinition definition = new ProcessRoleDefinition();
                definition.Name = process.GetAttribute("name");
                definition.ProcessDefinitionId = new UddiGuidId(process.GetAttribute("id"), true);
                processes.Add(definition);
            }
            return processes;
        }
    }
}
