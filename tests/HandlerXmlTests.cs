/*
 * Checks the handler's XML helpers on files from the test data folder and on inline documents.
 * Covered are reading elements and header values, querying by qualified-name paths, schema and
 * schematron validation, and reading and replacing the profile. DataPath and Load are shared with
 * the UDDI tests. Failures mostly come back as error strings, but some helpers throw or return
 * null, and the tests fix which does which.
 */
using System;
using System.IO;
using System.Xml;
using talrenix.dk.Transportlag.TSHandler;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    public class HandlerXmlTests
    {
        private const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        private readonly Handler handler = new Handler();

        internal static string DataPath(string name)
        {
            // Resolves against the application base, so the data files must sit in a data folder
            // beside the test assembly.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        internal static XmlDocument Load(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(DataPath(name));
            return doc;
        }

        private static XmlDocument Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void ReadsElementsOfTheRoot()
        {
            XmlDocument invoice = Load("invoice.xml");

            Assert.Equal("A00095678", handler.XMLHandler_GetElement(invoice, "ID", Cbc).Value);
            // GetElement returns null, not an error string, when the element is not found.
            Assert.Null(handler.XMLHandler_GetElement(invoice, "EndpointID", Cbc));
            // The flag marks the element as required: a missing Note is an error when true and the
            // empty string when false.
            Assert.Equal("OIOUBL-2.02", handler.XMLHandler_GetElementValue(invoice, "CustomizationID", Cbc, true));
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_GetElementValue: ElementName=Note.", handler.XMLHandler_GetElementValue(invoice, "Note", Cbc, true));
            Assert.Equal("", handler.XMLHandler_GetElementValue(invoice, "Note", Cbc, false));
        }

        [Fact]
        public void GetInfoFollowsQualifiedPaths()
        {
            XmlDocument envelope = Load("envelope.xml");

            Assert.Equal("//*[name()='env:Body']/*[name()='Order']/*[name()='ID']", handler.XMLHandler_GetInfo(envelope, "DEBUG", "env:Body/Order/ID"));
            Assert.Equal("//*[name()='Qty']", handler.BuildXPath("Qty"));
            Assert.Equal("PO-7", handler.XMLHandler_GetInfo(envelope, "node", "env:Body/Order/ID"));
            // Without the env: prefix nothing matches, and the result is empty, not an error.
            Assert.Equal("", handler.XMLHandler_GetInfo(envelope, "node", "Body/Order/ID"));
            // childnode reads the first child of the matched node. Under Line that child is Item,
            // whose text is Skruer.
            Assert.Equal("Skruer", handler.XMLHandler_GetInfo(envelope, "childnode", "Line"));
            // root gives the local name (Envelope, not env:Envelope). namespace and prefix are
            // also taken from the root element.
            Assert.Equal("Envelope", handler.XMLHandler_GetInfo(envelope, "root", null));
            Assert.Equal("urn:test:envelope", handler.XMLHandler_GetInfo(envelope, "namespace", null));
            Assert.Equal("env", handler.XMLHandler_GetInfo(envelope, "prefix", null));
            Assert.Equal("Error. TSHandler.Handler.XMLHandler_GetInfo: Unknown type parameter: text", handler.XMLHandler_GetInfo(envelope, "text", "ID"));
            // A null path throws inside the query, and the exception text is returned.
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_GetInfo: type=node. Exception=", handler.XMLHandler_GetInfo(envelope, "node", null));
        }

        [Fact]
        public void GetInfoAndGetNodeOnANode()
        {
            XmlDocument envelope = Load("envelope.xml");
            XmlNode order = handler.XMLHandler_GetNode(envelope, "node", "Order");

            // On a node, root gives the node's name and namespace gives its namespace URI, which
            // is empty for the unqualified Order. prefix is not supported on a node and yields the
            // unknown-type error.
            Assert.Equal("Order", handler.XMLHandler_GetInfo(order, "root", null));
            Assert.Equal("", handler.XMLHandler_GetInfo(order, "namespace", null));
            Assert.Equal("3", handler.XMLHandler_GetInfo(order, "node", "Qty"));
            Assert.Equal("Skruer", handler.XMLHandler_GetInfo(order, "childnode", "Line"));
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_GetInfo: Unknown type parameter", handler.XMLHandler_GetInfo(order, "prefix", null));
            Assert.Equal("Item", handler.XMLHandler_GetNode(envelope, "childnode", "Line").Name);
            // GetNode returns null, not an error text, for an unsupported type or a null path.
            Assert.Null(handler.XMLHandler_GetNode(envelope, "root", "Line"));
            Assert.Null(handler.XMLHandler_GetNode(envelope, "node", null));
            XmlNode secondLine = Parse("<Order><Line><Item><Name>A</Name></Item></Line><Line><Item><Name>B</Name></Item></Line></Order>").DocumentElement.LastChild;
            // The query is scoped to the given node: the second Line yields B, not the document's
            // first Name, A.
            Assert.Equal("B", handler.XMLHandler_GetInfo(secondLine, "node", "Name"));
            Assert.Equal("B", handler.XMLHandler_GetInfo(secondLine, "childnode", "Item"));
        }

        [Fact]
        public void HeaderInfoComesFromTheFirstChildOfTheRoot()
        {
            string sender, receiver, message;

            // Sender, receiver and message id come from the first child element of the root.
            Assert.Equal("", handler.XMLHandler_GetHeaderInfo(Load("envelope.xml"), out sender, out receiver, out message));
            Assert.Equal(new[] { "5790000000012", "5790000000029", "MSG-42" }, new[] { sender, receiver, message });
            // A declaration and a comment placed before the root do not change which node is read.
            XmlDocument declared = Parse("<?xml version='1.0'?><!-- sent -->" + File.ReadAllText(DataPath("envelope.xml")));
            Assert.Equal("", handler.XMLHandler_GetHeaderInfo(declared, out sender, out receiver, out message));
            Assert.Equal(new[] { "5790000000012", "5790000000029", "MSG-42" }, new[] { sender, receiver, message });

            // A root with no child fails, and the outputs are set to empty strings.
            string error = handler.XMLHandler_GetHeaderInfo(Parse("<?xml version='1.0'?><Empty/>"), out sender, out receiver, out message);
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_GetHeaderInfo:", error);
            Assert.Equal("", sender);
        }

        [Fact]
        public void SchemaValidationReportsEachError()
        {
            string schema = DataPath("order.xsd");

            Assert.Equal("", handler.XMLHandler_SchemaValidate(Parse("<Order xmlns='urn:test:order'><ID>PO-1</ID><Qty>5</Qty></Order>"), schema));
            // The negative Qty and the extra element give two errors, numbered from 1 after the
            // header line.
            string errors = handler.XMLHandler_SchemaValidate(Parse("<Order xmlns='urn:test:order'><ID>PO-1</ID><Qty>-5</Qty><Extra /></Order>"), schema);
            Assert.StartsWith("Schema Errors:" + Environment.NewLine + "1) ", errors);
            Assert.Contains("2) ", errors);
            // A missing schema file surfaces as an exception text.
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_SchemaValidate: Exception=", handler.XMLHandler_SchemaValidate(Parse("<Order xmlns='urn:test:order'/>"), DataPath("missing.xsd")));
        }

        [Fact]
        public void SchematronValidationCountsErrorsButNotWarnings()
        {
            string rules = DataPath("order-rules.xslt");

            Assert.Equal("", handler.XMLHandler_SchematronValidate(Parse("<Order xmlns='urn:test:order'><ID>PO-1</ID><Qty>50</Qty></Order>"), rules));
            // Each failed rule is numbered and ends with a newline. The passing order yields the
            // empty string.
            Assert.Equal("Schematron Errors:" + Environment.NewLine + "1) ID must start with PO-" + Environment.NewLine + "2) Qty above 100" + Environment.NewLine,
                handler.XMLHandler_SchematronValidate(Parse("<Order xmlns='urn:test:order'><ID>X-1</ID><Qty>500</Qty></Order>"), rules));
            // A missing stylesheet fails at the step that loads the compiled transform.
            Assert.StartsWith("Error. TSHandler.Handler.XMLHandler_SchematronValidate: TraceIt=Load CompiledTransform theSchematron=",
                handler.XMLHandler_SchematronValidate(Parse("<Order/>"), DataPath("missing.xslt")));
        }

        [Fact]
        public void ProfileIsReadFromTheNamespaceOfTheRoot()
        {
            Assert.Equal("urn:www.nesubl.eu:profiles:profile5:ver2.0", handler.XMLHandler_GetProfile(Load("invoice.xml")));
            Assert.Equal("Procurement-BilSim-1.0", handler.XMLHandler_GetProfile(Load("utilitystatement.xml")));
            // The envelope yields no profile and throws an Exception whose message ends with the
            // root's name.
            Exception ex = Assert.Throws<Exception>(() => handler.XMLHandler_GetProfile(Load("envelope.xml")));
            Assert.StartsWith("Fejl ved udsøgning af profil: ", ex.Message);
            Assert.EndsWith("rootElement.Name=Envelope", ex.Message);
            // An unrecognised root and prefix give the empty string.
            Assert.Equal("", handler.GetNamespaceFromRootName("Invoice", "cac"));
        }

        [Fact]
        public void ReplaceProfileReturnsAChangedCopy()
        {
            XmlDocument statement = Load("utilitystatement.xml");

            // The result is a changed copy. ID is kept, and the original still reports its old
            // profile.
            XmlDocument changed = handler.XMLHandler_ReplaceProfile(statement, "Procurement-OrdSim-1.0");

            Assert.Equal("Procurement-OrdSim-1.0", handler.XMLHandler_GetProfile(changed));
            Assert.Equal("US-1", handler.XMLHandler_GetInfo(changed, "node", "cbc:ID"));
            Assert.Equal("Procurement-BilSim-1.0", handler.XMLHandler_GetProfile(statement));
            // For the envelope, the test expects a NullReferenceException rather than an error
            // text.
            Assert.Throws<NullReferenceException>(() => handler.XMLHandler_ReplaceProfile(Load("envelope.xml"), "x"));
        }
    }
}
