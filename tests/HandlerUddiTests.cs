/*
 * Checks the handler's UDDI endpoint lookup against a registry file in the test data folder and a
 * file name that does not exist. One overload takes an EAN and a document type; the other also
 * takes a key type. A match returns "" with each endpoint rendered as an Instance element. No
 * match returns "Not found. ". When neither file can be read, the result is an error text.
 */
using System;
using talrenix.dk.Transportlag.TSHandler;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    public class HandlerUddiTests
    {
        private const string InvoiceType = "uddi:bc99bb01-80f9-4f52-89dc-edf7732c56f9";
        private const string OrderType = "UDDI:F283BD90-A247-11DC-A80B-BFC65441A808";
        private readonly Handler handler = new Handler();
        private readonly string registry = HandlerXmlTests.DataPath("registry.xml");
        private readonly string missing = HandlerXmlTests.DataPath("no-registry.xml");

        private static string Instance(string endpoint, string certificate, string name, string profile)
        {
            // Builds the expected text with the elements in the order the handler writes them.
            // Nothing is escaped, so the values must hold no markup characters.
            return "<Instance><EndPointUri>" + endpoint + "</EndPointUri><Certificate>" + certificate + "</Certificate><ProfileName>" + name + "</ProfileName><Profile>" + profile + "</Profile></Instance>";
        }

        [Fact]
        public void EanLookupListsTheProcessesOfTheEndpoint()
        {
            string instances;

            // Here the registry is the fourth argument and the third file is missing, yet the
            // lookup succeeds.
            Assert.Equal("", handler.UDDIHandler_GetUDDIValues("5790000000012", InvoiceType, missing, registry, out instances));
            Assert.Equal(Instance("https://ap.modtager.test/invoice", "CVR:11111111-UID:1001", "Faktura", "uddi:cd8a1434-ae29-4f6d-a26d-f0f25f2d3da6"), instances);
        }

        [Fact]
        public void KeyTypeLookupListsTheProcessRoles()
        {
            string instances;

            // The key type overload takes the registry third. For the same endpoint it reports the
            // process role as ProfileName instead of the process name.
            Assert.Equal("", handler.UDDIHandler_GetUDDIValues("5790000000012", "EAN", InvoiceType, registry, missing, out instances));
            Assert.Equal(Instance("https://ap.modtager.test/invoice", "CVR:11111111-UID:1001", "Kreditor", "uddi:45533597-5a1a-4c15-bea1-ff3e9ebe5c29"), instances);
        }

        [Fact]
        public void EndpointWithoutProcessesGetsThePlaceHolderProfile()
        {
            string first, second;

            // For an endpoint with no processes, both overloads give the same placeholder profile.
            // The lower-case "ean" key type is accepted.
            Assert.Equal("", handler.UDDIHandler_GetUDDIValues("5790000000029", OrderType, registry, registry, out first));
            Assert.Equal("", handler.UDDIHandler_GetUDDIValues("5790000000029", "ean", OrderType, registry, registry, out second));
            string expected = Instance("https://ap.nks.test/order", "CVR:22222222-UID:2002", "NKS2.0", "uddi:fbc05a80-bde5-11dc-a81d-bfc65441a808");
            Assert.Equal(expected, first);
            Assert.Equal(expected, second);
        }

        [Fact]
        public void NoMatchingEndpointIsNotFound()
        {
            string instances;

            // First an unknown EAN, then a known EAN that has no invoice endpoint.
            Assert.Equal("Not found. ", handler.UDDIHandler_GetUDDIValues("5790000000099", InvoiceType, registry, missing, out instances));
            Assert.Equal("Not found. ", handler.UDDIHandler_GetUDDIValues("5790000000029", InvoiceType, registry, missing, out instances));
            // Registered for e-mail only, and the lookup asks for http addresses.
            Assert.Equal("Not found. ", handler.UDDIHandler_GetUDDIValues("33333333", "CVR", InvoiceType, registry, missing, out instances));
            Assert.Equal("", instances);
        }

        [Fact]
        public void UnreadableRegistriesAndMissingKeysAreErrors()
        {
            string instances;

            // With both files missing, the error lists the trace steps reached before the lookup
            // failed.
            Assert.StartsWith("Error. TraceIt: /Prepare UDDI/Set UDDI Config/Set UDDI Parameters/Make UddiLookupClient/Lookup RaspConfigFile = /Lookup Exception: ",
                handler.UDDIHandler_GetUDDIValues("5790000000012", InvoiceType, missing, missing, out instances));
            Assert.StartsWith("Error. TraceIt: /TSHandler Test Endpoint Values /Prepare UDDI",
                handler.UDDIHandler_GetUDDIValues("5790000000012", "EAN", InvoiceType, missing, "", out instances));
            // An empty key type is not reported through the return value. Instead an Exception is
            // thrown that names the key type and the EAN.
            Exception ex = Assert.Throws<Exception>(() => handler.UDDIHandler_GetUDDIValues("5790000000012", "", InvoiceType, registry, registry, out instances));
            Assert.Equal("TSHandler: Invalid Endpoint Information: [toKeyType= :::: toEAN=5790000000012]", ex.Message);
        }
    }
}
