/*
 * Provides the XML, configuration, file, SQL Server, UDDI registry and error-text helpers of a
 * document transport layer on one Handler object. Many public methods catch exceptions and report
 * them as returned text that begins with "Error.", so callers must test the returned string; a
 * few, such as XMLHandler_GetProfile and XMLHandler_ReplaceProfile, let exceptions through
 * instead. Each SQL call opens its own integrated-security connection, either through SqlSelect,
 * through SqlRun or inline, and the constructor flag only changes the DataTables that SqlSelect
 * fills. XPath lookups share BuildXPath, and escaping goes through MakeXmlText or
 * ReplaceXmlEntityReferences. Schema validation collects its messages in two instance fields that
 * XMLHandler_SchemaValidate resets and SchemaValidationEventHandler fills, so one instance should
 * validate one document at a time.
 */
using dk.gov.oiosi.uddi;
using dk.gov.oiosi.addressing;
using dk.gov.oiosi.saml;
using dk.gov.oiosi.configuration;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Linq;
using System.Collections.Generic;

namespace talrenix.dk.Transportlag.TSHandler
{
	/// <summary>
	/// Holds no state besides the SqlSelect flag and the two schema-validation fields, so one
	/// instance can be reused for any number of calls.
	/// </summary>
	public class Handler
	{
		/// <summary>
		/// Reset to zero by XMLHandler_SchemaValidate before each validation and incremented by
		/// SchemaValidationEventHandler for every error or warning, giving the running number in
		/// front of each message.
		/// </summary>
		private int eventCount; // keeps track of how many messages were returned from schema validation
		/// <summary>
		/// An empty value after a validation run means the validating reader reported nothing;
		/// XMLHandler_SchemaValidate tests exactly this to decide whether to return an error block.
		/// </summary>
		private string eventMessage = "";  // keeps track of messages returned from schema validation
		/// <summary>
		/// Passed to SqlDataAdapter.ReturnProviderSpecificTypes in SqlSelect; when true the
		/// DataTable columns hold SqlTypes values such as SqlString instead of CLR types such as
		/// string, which changes what callers get from row indexers.
		/// </summary>
		private bool g_returnProviderSpecifikTypes;

		//------------------------------------------------------------------------------------------------------------
		public Handler (bool p_returnProviderSpecifikTypes)
		{
			// Affects only queries that go through SqlSelect; the inserts and updates ignore it.
			g_returnProviderSpecifikTypes = p_returnProviderSpecifikTypes;
		}

		//------------------------------------------------------------------------------------------------------------
		public Handler ()
		{
			// With false the select methods return DataTables of ordinary CLR types, and a
			// database NULL arrives as DBNull.Value.
			g_returnProviderSpecifikTypes = false;
		}

#region Public XMLHandler functions

		//------------------------------------------------------------------------------------------------------------
		public XElement XMLHandler_GetElement(XmlDocument theDocument, string elementName, string elementNamespace)
		{
			// Exceptions are not caught here; a null document or missing root makes the call
			// throw.
			XDocument xDocument = theDocument.ToXDocument();
			XNamespace ns = elementNamespace;
			XElement rootElement = xDocument.Root;
			// Element looks only at direct children of the root and returns the first match, or
			// null when there is none, so deeper elements are not found.
			XElement element = rootElement.Element(ns + elementName);
			return element;
		}

		//------------------------------------------------------------------------------------------------------------
		public string XMLHandler_GetElementValue(XmlDocument theDocument, string elementName, string elementNamespace, bool mustExist)
		{
			string res = "";
			try
			{
				XDocument xDocument = theDocument.ToXDocument();
				XNamespace ns = elementNamespace;
				XElement rootElement = xDocument.Root;
				XElement element = rootElement.Element(ns + elementName);
				// A missing element leaves element null, so reading Value throws
				// NullReferenceException and control goes to the catch below.
				res = element.Value;
			}
			catch (Exception ex)
			{
				// mustExist decides whether a missing element becomes an error text or an empty
				// string, so with mustExist false an absent element and an empty element give the
				// same "" result.
				if (mustExist)
				    res = "Error. TSHandler.Handler.XMLHandler_GetElementValue: ElementName=" + elementName + "." + " Exception=" + ex.Message;
				else
					res = "";
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		// type="debug"  values: return xpath created from xPath parm
		// type="node"   values: return node value, where node is child to document element, specified in xpath parm
		// type="childnode"   values: return the child node value of a child node, where node is child to document element, specified in xpath parm
		// type="root"   values: return document element (root node) name
		// type="namespace"   values: return document element (root node) namespace
		public string XMLHandler_GetInfo(XmlDocument theDocument, string type, string xPath)
		{
			string res = "";
			try
			{
				// ToLower makes the type match case-insensitive; a null type throws inside the try
				// and is returned as an error text.
				switch (type.ToLower())
				{
					case "debug":
						res = BuildXPath(xPath); 
						break;
					case "node":
						// The built path begins with "//", so it is absolute and searches the
						// whole document, not only the root's children; the first match in
						// document order wins. name() compares the qualified name, so a prefixed
						// element such as cbc:ID must be asked for with its prefix.
						XmlNode theNode = theDocument.DocumentElement.SelectSingleNode(BuildXPath(xPath));
						// When nothing matches, the result stays "", which the caller cannot tell
						// apart from an element with empty text.
						if (theNode != null)  res = theNode.InnerText;
						break;
					case "childnode":
						XmlNode theChildNode = theDocument.DocumentElement.SelectSingleNode(BuildXPath(xPath));
						// Only the first child node of the match is read, of any node type; for an
						// element holding only text that is its text node, so the result then
						// equals the element's own text.
						if (theChildNode != null && theChildNode.HasChildNodes)  
						{
							XmlNodeList childNodes = theChildNode.ChildNodes;
							foreach (XmlNode xn in childNodes)
							{
								res =  xn.InnerText;
								break;
							}
						}
						break;
					case "root":
						res = theDocument.DocumentElement.LocalName;
						break;
					case "namespace":
						res = theDocument.DocumentElement.NamespaceURI;
						break;
					// Not listed in the notes above; returns the root's prefix, which is "" when
					// the root is unprefixed.
					case "prefix":
						res = theDocument.DocumentElement.Prefix;
						break;
					default:
						// Unknown types give text instead of an exception, so callers must test
						// for the "Error." prefix.
						res = "Error. TSHandler.Handler.XMLHandler_GetInfo: Unknown type parameter: " + type;
						break;
				}
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.XMLHandler_GetInfo: type=" + type + ". Exception=" + ex.Message;
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string XMLHandler_GetHeaderInfo(XmlDocument theDocument, out string SenderPartyIdentifier, out string ReceiverPartyIdentifier, out string MessageIdentifier)
		{
			string res = "";
			// The out values are set to "" first, so they are defined even when the try fails
			// partway through.
			SenderPartyIdentifier="";
			ReceiverPartyIdentifier="";
			MessageIdentifier="";
			try
			{
				// The header is taken as the first child of the root element, so a leading XML
				// declaration or comment is passed over.
				XmlNode stdTransaction = theDocument.DocumentElement.FirstChild;
				// If the root has no child, stdTransaction is null and the loop throws
				// NullReferenceException, which turns into the error text below.
				foreach( XmlNode xn in stdTransaction )
				{
					// Contains matches substrings of the qualified name, so
					// "ns:SenderPartyIdentifier" also matches, as does any longer name such as
					// "SenderPartyIdentifierType"; when several children match, the last one in
					// document order wins.
					if (xn.Name.Contains("SenderPartyIdentifier"))
						SenderPartyIdentifier = xn.InnerText; 
					if (xn.Name.Contains("ReceiverPartyIdentifier"))
						ReceiverPartyIdentifier = xn.InnerText; 
					if (xn.Name.Contains("MessageIdentifier"))
						MessageIdentifier = xn.InnerText; 
				}
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.XMLHandler_GetHeaderInfo:. Exception=" + ex.Message;
			}
			// Empty means the header was read, even if none of the three names was found.
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		// node   values: return node value, where node is child to the given node, specified in xpath parm
		// childnode   values: return the child node value of a child node, where node is child to the given node, specified in xpath parm
		// root   values: return the given node name
		// namespace   values: return the given node namespace
		public string XMLHandler_GetInfo(XmlNode theDocument, string type, string xPath)
		{
			string res = "";
			try
			{
				// Unlike the XmlDocument overload there are no "debug" or "prefix" cases here;
				// those fall into the default error text.
				switch (type.ToLower())
				{
					case "node":
						XmlNode theNode = theDocument.SelectSingleNode("." + BuildXPath(xPath));
						if (theNode != null)  res = theNode.InnerText;
						break;
					case "childnode":
						XmlNode theChildNode = theDocument.SelectSingleNode("." + BuildXPath(xPath));
						// Same first-child rule as the XmlDocument overload: only the InnerText of
						// the first child node is returned.
						if (theChildNode != null && theChildNode.HasChildNodes)  
						{
							XmlNodeList childNodes = theChildNode.ChildNodes;
							foreach (XmlNode xn in childNodes)
							{
								res =  xn.InnerText;
								break;
							}
						}
						break;
					case "root":
						// Here "root" means the given node itself, which need not be a document
						// element.
						res = theDocument.LocalName;
						break;
					case "namespace":
						res = theDocument.NamespaceURI;
						break;
					default:
						res = "Error. TSHandler.Handler.XMLHandler_GetInfo: Unknown type parameter: " + type;
						break;
				}
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.XMLHandler_GetInfo: type=" + type + ". Exception=" + ex.Message;
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		// node   values: return node, where node is child to document element, specified in xpath parm
		// childnode   values: return the child node of a child node, where node is child to document element, specified in xpath parm
		public XmlNode XMLHandler_GetNode(XmlDocument theDocument, string type, string xPath)
		{
			// Null is returned on every failure path: an unknown type, no match, no child nodes or
			// an exception, so callers only need a null check.
			XmlNode res = null;
			try
			{
				switch (type.ToLower())
				{
					case "node":
						// Uses the same absolute BuildXPath path as XMLHandler_GetInfo, so the
						// match may lie at any depth.
						XmlNode theNode = theDocument.DocumentElement.SelectSingleNode(BuildXPath(xPath));
						if (theNode != null)  res = theNode;
						break;
					case "childnode":
						XmlNode theChildNode = theDocument.DocumentElement.SelectSingleNode(BuildXPath(xPath));
						if (theChildNode != null && theChildNode.HasChildNodes)  
						{
							XmlNodeList childNodes = theChildNode.ChildNodes;
							foreach (XmlNode xn in childNodes)
							{
								// The returned child may be a text node rather than an element
								// when the matched element starts with text.
								res =  xn;
								break;
							}
						}
						break;
				}
			}
			catch (Exception)
			{
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string XMLHandler_SchemaValidate(XmlDocument theDocument, string theSchema)
		{
			string res="";
			try
			{
				// Both fields are reset here because the event handler only appends; without the
				// reset, messages from an earlier document would be reported again.
				eventCount = 0;
				eventMessage = "";  
				// The document is validated from its InnerXml string, so it is parsed again; the
				// XmlDocument itself is not changed.
				XmlValidatingReader vr = new XmlValidatingReader(theDocument.InnerXml, XmlNodeType.Document, null);
				vr.ValidationType = ValidationType.Schema;
				// A null target namespace makes the schema set take the namespace from the schema
				// file that theSchema points to.
				vr.Schemas.Add(null, theSchema);
				// With a handler attached, validation errors and warnings go to
				// SchemaValidationEventHandler instead of being thrown; malformed XML still throws
				// and reaches the catch.
				vr.ValidationEventHandler += new ValidationEventHandler(this.SchemaValidationEventHandler);

				// The loop body is empty because reading the whole stream is what triggers
				// validation.
				while (vr.Read())
				{
				}
				// The handler joins messages without separators, so two errors come out as "1)
				// first2) second" inside the block; an empty result means no events were reported.
				if (eventMessage != "")  res = "Schema Errors:" + Environment.NewLine + eventMessage + Environment.NewLine;
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.XMLHandler_SchemaValidate: Exception=" + ex.Message;
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string XMLHandler_GetProfile(XmlDocument p_XmlDocument)
		{
			string result = "";
			string rootname = "";
			try
			{
				XDocument xDocument = p_XmlDocument.ToXDocument();

				// This default is always overwritten below; for a root named UtilityStatement the
				// lookup uses a different CommonBasicComponents namespace.
				XNamespace nsCbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
				XElement rootElement = xDocument.Root;
				rootname = rootElement.Name.LocalName;
							
				// The prefix is fixed to "cbc", so this always yields one of the two
				// CommonBasicComponents namespaces.
				nsCbc = GetNamespaceFromRootName(rootname, "cbc");

				// Only a direct child of the root named ProfileID is read; if it is missing,
				// element is null and the next line throws.
				XElement element = rootElement.Element(nsCbc + "ProfileID");
				// An empty ProfileID is also treated as a failure, so a non-empty result is
				// guaranteed.
				if (element.Value == "") throw new Exception("Error reading ProfileID in xml document");
				result = element.Value;
			}
			catch (Exception ex)
			{
				// Unlike most methods here this one throws, and the root name is empty when the
				// failure came before it was read.
				throw new Exception("Fejl ved udsøgning af profil: "+ex.Message + "rootElement.Name=" + rootname);
			}
			return result;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string GetNamespaceFromRootName(string rootName, string prefix)
		{
			string res = string.Empty;
           
			// Comparisons are ordinal and case-sensitive, and any prefix other than "cbc" returns
			// "", which as an XNamespace means no namespace.
			if (prefix.Equals("cbc"))
			{
				// Only the exact root name UtilityStatement selects the OIOUBL namespace; every
				// other root gets the UBL one.
				if (rootName.Equals("UtilityStatement"))
					res = "urn:oioubl:names:specification:oioubl:schema:xsd:CommonBasicComponents-2";
				else
					res = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
			}
			return res;
		} 
        
		//------------------------------------------------------------------------------------------------------------
		public XmlDocument XMLHandler_ReplaceProfile(XmlDocument p_XmlDocument, string p_NewProfile)
		{
			// Nothing is caught here: a missing ProfileID makes element null and SetValue throws
			// NullReferenceException to the caller.
			XDocument xDocument = p_XmlDocument.ToXDocument();

			XNamespace nsCbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
			XElement rootElement = xDocument.Root;
			string rootname = rootElement.Name.LocalName;
			// Namespace choice follows the same root-name rule as XMLHandler_GetProfile, so both
			// methods read and write the same element.
			nsCbc = GetNamespaceFromRootName(rootname, "cbc");

			XElement element = rootElement.Element(nsCbc + "ProfileID");
			element.SetValue(p_NewProfile);
			// The returned document is built from the edited XDocument; callers should use this
			// return value to get the new profile.
			return xDocument.ToXmlDocument();
		}
      
		//------------------------------------------------------------------------------------------------------------
		public string XMLHandler_SchematronValidate(XmlDocument theDocument, string theSchematron)
		{
			string errorMessage = "";
			int ecount = 0;
			XslCompiledTransform schematron = new XslCompiledTransform();
			XmlDocument resultsDoc = new XmlDocument();
			string traceIt = "";
			try
			{
				// Load file
				traceIt = "Load CompiledTransform";
				// The stylesheet is loaded from the theSchematron path with default XSLT settings
				// and a null resolver, so files it imports or includes are not resolved.
				schematron.Load(theSchematron, XsltSettings.Default, null);

				traceIt += "/CreateNavigator";
				// The transform writes its output straight into resultsDoc, and disposing the
				// writer at the end of the using completes that document.
				using (XmlWriter writer = resultsDoc.CreateNavigator().AppendChild())
					schematron.Transform(theDocument, null, writer);
				
				traceIt += "/root";
				// If the transform wrote no root element, tmproot is null and the next line
				// throws; the trace then ends in "/root".
				XmlElement tmproot = resultsDoc.DocumentElement;
				if (tmproot.ChildNodes.Count > 0) 
				{
					traceIt += "/ChildNodes";
					XmlNodeList tmpnodes = tmproot.ChildNodes; 
					foreach (XmlNode xn in tmpnodes )
					{
						// Only direct children of the output root whose name is "error" in any
						// letter case count, and those whose text contains "WARNING:" are skipped,
						// so warnings never appear in the result.
						if (xn.Name.ToLower() == "error" && !xn.InnerText.Contains("WARNING:")) 
						{
							ecount++;
							errorMessage = errorMessage + ecount + ") " + xn.InnerText + Environment.NewLine;
						}
					}
					// E.g. two errors and one warning give "Schematron Errors:", then "1) first",
					// then "2) second", each on its own line; with no errors the result stays "".
					if (ecount > 0) errorMessage = "Schematron Errors:" + Environment.NewLine  + errorMessage;
					tmpnodes = null;
				}
				tmproot = null;
			}
			catch (Exception ex)
			{	
				// traceIt shows the last step that started, which separates a failed load from a
				// failed transform or a missing output root.
				errorMessage = "Error. TSHandler.Handler.XMLHandler_SchematronValidate: TraceIt=" + traceIt + " theSchematron=" + theSchematron + " Exception=" + ex.Message;
			}
			schematron = null;
			resultsDoc = null;
			return errorMessage;
		}
#endregion

#region Public CONFIGHandler functions
		//------------------------------------------------------------------------------------------------------------
		public string CONFIGHandler_GetKeyValue(string theKey)
		{
			string res = "";
			try
			{
				// A missing key returns null, not "", so callers must check for null; the error
				// text appears only when reading the configuration itself throws.
				res = System.Configuration.ConfigurationManager.AppSettings[theKey];
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.CONFIGHandler_GetKeyValue: theKey=" + theKey + ". Exception=" + ex.Message;
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string CONFIGHandler_GetKeyValueOrEmptyString(string theKey)
		{
			string res = string.Empty;
			try
			{
				System.Collections.Specialized.NameValueCollection keys = System.Configuration.ConfigurationManager.AppSettings;
				// Keys are compared with ==, which is ordinal and case-sensitive, and a missing
				// key or any exception gives string.Empty instead of null.
				for (int i = 0; i < keys.Count; i++)
				{ 
					if (theKey == keys.GetKey(i))
					{
						res = keys[i];
						break;
					}
				}
			}
			catch { res = string.Empty; }
			return res;
		}
#endregion 


#region Public FILEHandler functions
		//------------------------------------------------------------------------------------------------------------
		public string FILEHandler_Write(string fileString, string fileName)
		{
			string res = "";
			// The writer is created outside the try, so a bad path or a denied access throws to
			// the caller instead of returning error text; false truncates an existing file, and
			// Encoding.UTF8 writes a byte order mark.
			StreamWriter outfile = new StreamWriter(fileName, false, Encoding.UTF8);
			try
			{
				outfile.Write(fileString);
				// Close flushes the buffered text to disk; until it runs, the file may be empty.
				outfile.Close();
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.FILEHandler_Write: fileName=" + fileName + ". Exception=" + ex.Message;
			}
			outfile = null;
			return res;
		}
#endregion 

#region Public SQLHandler functions
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectIntegration(string serverName, string databaseName, string eanNumber, out DataTable integrationData)
		{
			string theErrorMessage = "";
			string[] sqlParmNames  = new string[1];
			string[] sqlParmValues = new string[1];
			sqlParmNames[0]  = "@eanNumber";
			sqlParmValues[0] = eanNumber;
			// The table name is fixed and the EAN is passed as a parameter; no match gives an
			// empty table and an empty error text.
			string sqlStatement = "Select * From [NS TS Integration Setup] Where [COMPANY EAN] = " + sqlParmNames[0];
			integrationData = null;
			try
			{
				// integrationData stays null when SqlSelect throws, so a null table goes together
				// with a non-empty error text.
				integrationData = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				theErrorMessage = "Error. TSHandler.Handler.SQLHandler_SelectIntegration: serverName=" + serverName + " databaseName=" + databaseName + " eanNumber=" + eanNumber + ". Exception=" + ex.Message;
			}
			return theErrorMessage;
		}

		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectNSTSProfile(string serverName, string databaseName, string profile, string ledgerName, out DataTable profileData)
		{
			string res;
			string[] sqlParmNames  = new string[1];
			string[] sqlParmValues = new string[1];
			sqlParmNames[0]  = "@profile";
			sqlParmValues[0] = profile;
			res = "";
			// ledgerName becomes the table-name prefix inside brackets, escaped by
			// EscapeIdentifier, e.g. "A]B" gives "[A]]B$NS TS Profile]"; only the profile code is
			// a parameter.
			string sqlStatement = "Select * From [" + EscapeIdentifier(ledgerName) + "$NS TS Profile] Where Code = " + sqlParmNames[0];
			profileData = null;
			try
			{
				profileData = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.SQLHandler_SelectNSTSProfile: serverName=" + serverName + " databaseName=" + databaseName + " profile=" + profile + " ledgerName=" + ledgerName + ". Exception=" + ex.Message;
			}
			return res;
		}

		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectSchematronSetup(string serverName, string databaseName, string nameSpace, string rootName, string customizationId, string ledgerName, out DataTable schematronSetupData)
		{
			string theErrorMessage = "";
			string[] sqlParmNames  = new string[3];
			string[] sqlParmValues = new string[3];
			sqlParmNames[0]  = "@nameSpace";
			sqlParmValues[0] = nameSpace;
			sqlParmNames[1]  = "@rootName";
			sqlParmValues[1] = rootName;
			sqlParmNames[2]  = "@customizationId";
			sqlParmValues[2] = customizationId;
			// The three names and values are matched by index in SqlSelect, so both arrays must
			// keep the same order and length.
			string sqlStatement = "Select * From [" + EscapeIdentifier(ledgerName) + "$NS TS Schematron Setup] Where Namespace = " + sqlParmNames[0] + " And Root = " + sqlParmNames[1] + " And CustomizationID = " + sqlParmNames[2];
			schematronSetupData = null;
			try
			{
				schematronSetupData = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				theErrorMessage = "Error. TSHandler.Handler.SQLHandler_SelectSchematronSetup: serverName=" + serverName + " databaseName=" + databaseName + " nameSpace=" + nameSpace + " rootName=" + rootName + " customizationId=" + customizationId + " ledgerName=" + ledgerName + ". Exception=" + ex.Message;
			}
			return theErrorMessage;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectDocTypes(string serverName, string databaseName, string nameSpace, string rootName, string customizationId, string ledgerName, out DataTable doctypesData)
		{
			string theErrorMessage = "";
			string[] sqlParmNames  = new string[3];
			string[] sqlParmValues = new string[3];
			sqlParmNames[0]  = "@nameSpace";
			sqlParmValues[0] = nameSpace;
			sqlParmNames[1]  = "@rootName";
			sqlParmValues[1] = rootName;
			sqlParmNames[2]  = "@customizationId";
			sqlParmValues[2] = customizationId;
			// Same lookup keys as SQLHandler_SelectSchematronSetup but against the document-type
			// table, so both return rows for the same namespace, root and customization id.
			string sqlStatement = "Select * From [" + EscapeIdentifier(ledgerName) + "$NS TS Document Type] Where Namespace = " + sqlParmNames[0] + " And Root = " + sqlParmNames[1] + " And CustomizationID = " + sqlParmNames[2];
			doctypesData = null;
			try
			{
				doctypesData = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				theErrorMessage = "Error. TSHandler.Handler.SQLHandler_SelectDoctypes: serverName=" + serverName + " databaseName=" + databaseName + " nameSpace=" + nameSpace + " rootName=" + rootName + " customizationId=" + customizationId + " ledgerName=" + ledgerName + ". Exception=" + ex.Message;
			}
			return theErrorMessage;
		}
            
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectDocument(string serverName, string databaseName, string trackingId, out string theErrorMessage, out string documentType, out XmlDocument theDocument)
		{
			string traceIt = "Start"; 
			string errorCode = "";
			string[] sqlParmNames  = new string[1];
			string[] sqlParmValues = new string[1];
			// The statement and the parameter use the same name string, so the spelling here only
			// has to stay consistent with the statement.
			sqlParmNames[0]  = "@trackinId";
			sqlParmValues[0] = trackingId;
			string sqlStatement = "Select XmlDocument, ErrorMessage, [Document Type] From tblDocument Where TrackingId = " + sqlParmNames[0];
			XmlDocument doc = new System.Xml.XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities that a stored
			// document refers to.
			doc.XmlResolver = null;
			theErrorMessage = "";
			documentType = "";
			theDocument = null;
			try
			{
				traceIt = "DataTable";
				DataTable dt = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
				traceIt = "DataRow";
				// No matching row throws IndexOutOfRangeException, reported with TraceIt
				// "DataRow"; with several rows only the first is used.
				DataRow drTmp = dt.Rows[0];
				traceIt = "LoadXml";
				// A NULL column gives "" through ToString, and LoadXml on "" throws, reported with
				// TraceIt "LoadXml".
				doc.LoadXml(drTmp["XmlDocument"].ToString());
				traceIt = "theDocument";
				theErrorMessage = drTmp["ErrorMessage"].ToString();
				traceIt = "documentType";
				documentType = drTmp["Document Type"].ToString();
				// theDocument is set only after every column is read, so a non-null document means
				// all three out values are filled.
				theDocument = doc;
			}
			catch (Exception ex)
			{
				errorCode = "Error. TSHandler.Handler.SQLHandler_SelectDocument: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " trackingId=" + trackingId + ". Exception=" + ex.Message;
			}
			// The return value is this method's own failure text; the stored ErrorMessage column
			// comes back through the theErrorMessage out parameter.
			return errorCode;
		}
          
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectRefDocuments(string serverName, string databaseName, string reftrackingId, out DataTable theDocuments)
		{
			string traceIt = "Start"; 
			string errorCode = "";
			string[] sqlParmNames  = new string[1];
			string[] sqlParmValues = new string[1];
			sqlParmNames[0]  = "@reftrackingId";
			sqlParmValues[0] = reftrackingId;
			// All rows with the given RefTrackingId are returned, with only the XmlDocument and
			// TrackingId columns.
			string sqlStatement = "Select XmlDocument, TrackingId From tblDocument Where RefTrackingId = " + sqlParmNames[0];
			theDocuments = null;
			try
			{
				traceIt = "DataTable";
				theDocuments = this.SqlSelect(serverName, databaseName, sqlStatement , System.Data.CommandType.Text, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				errorCode = "Error. TSHandler.Handler.SQLHandler_SelectRefDocuments: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " trackingId=" + reftrackingId + ". Exception=" + ex.Message;
			}
			return errorCode;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_SelectViaStoredProcedure(string serverName, string databaseName, string storedProcedure, string[] sqlParmName, string[] sqlParmValue, out DataTable theResult)
		{
			string traceIt = "Start"; 
			string errorCode = "";
			theResult = null;
			try
			{
				traceIt = "DataTable";
				// storedProcedure is the procedure name, and the parameter arrays go through
				// SqlSelect by index, so the values array must be at least as long as the names
				// array.
				theResult = this.SqlSelect(serverName, databaseName, storedProcedure , System.Data.CommandType.StoredProcedure, sqlParmName, sqlParmValue);
			}
			catch (Exception ex)
			{
				errorCode = "Error. TSHandler.Handler.SelectViaStoredProcedure: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " storedProcedure=" + storedProcedure + ". Exception=" + ex.Message;
			}
			return errorCode;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_InsertIntoLoggingDb(string serverName, string databaseName, string trackingId, string fromEAN, string toEAN, string docType, string reftrackingId, string errorMessage, XmlDocument theDocument)
		{
			string traceIt = "Start"; 
			string errorCode = "";
			string ntext = "";
			string sqlInsertAttachment = "";
			string sqlStatement = ""; 
			string theError = "";

			// The document is passed as a parameter, so it is stored as received.
			ntext = theDocument.OuterXml;
			// ReceivedDate comes from the server clock and StateId is always 1; the other values
			// are parameters.
			sqlInsertAttachment = "Insert Into tblDocument \r\n                (TrackingId, ReceivedDate, StateId, OriginalFrom, OriginalTo, [Document Type], RefTrackingId, ErrorMessage, XmlDocument)\r\n                values(@trackingID,getdate(),1,@fromEAN,@toEAN,@docType,@refTrackingID,@error,@document)";
				
			try
			{
				traceIt = "Insert document";
				// Only SqlException and other exceptions from the insert are turned into return
				// text; the connection is closed by the using block either way.
				using (SqlConnection myConnection = new SqlConnection("Data Source=" + serverName + ";Initial Catalog=" + databaseName + ";Integrated Security=SSPI;Persist Security Info=False;Connect Timeout=10"))
				{
					myConnection.Open();
					SqlCommand updCommand = new SqlCommand(sqlInsertAttachment, myConnection);
					updCommand.Parameters.AddWithValue ("trackingID", trackingId);
					updCommand.Parameters.AddWithValue ("fromEAN", fromEAN);
					updCommand.Parameters.AddWithValue ("toEAN", toEAN);
					updCommand.Parameters.AddWithValue ("docType", docType);
					updCommand.Parameters.AddWithValue ("refTrackingID", reftrackingId);
					// theError is never changed from "", so the row is inserted with an empty
					// ErrorMessage, and the errorMessage argument is written afterwards by
					// SQLHandler_UpdateDocumentError.
					updCommand.Parameters.AddWithValue ("error", theError.Replace("'",""));
					updCommand.Parameters.AddWithValue ("document", ntext);
					sqlStatement = updCommand.ToString();
					updCommand.ExecuteNonQuery();
				}
			}
			catch (SqlException sqlEx)
			{
				// Error 1205 is a deadlock victim and is returned as the bare text "deadlock"
				// instead of the "Error." form, so callers can tell it apart.
				switch (sqlEx.Number)
				{
					case 1205:  // deadlock error
						errorCode = "deadlock";
						break;
					// Error 2601 is a duplicate key in a unique index; errorCode stays empty, so
					// an already stored document counts as success and the error update below
					// still runs.
					case 2601:  // key exists
						break;
					default:
						errorCode = "Error. TSHandler.Handler.SQLHandler_InsertIntoLoggingDb: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " trackingId=" + trackingId + " fromEAN=" + fromEAN + " toEAN=" + toEAN + " docType=" + docType + " sqlStatement=" + sqlStatement + ". SqlMessage=" + sqlEx.Number + " - " + sqlEx.Message;
						break;
				}
			}
			catch (Exception ex)
			{
				errorCode = "Error. TSHandler.Handler.SQLHandler_InsertIntoLoggingDb: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " trackingId=" + trackingId + " fromEAN=" + fromEAN + " toEAN=" + toEAN + " docType=" + docType + " sqlStatement=" + sqlStatement + ". Exception=" + ex.Message;
			}

			// The error message is written only when the insert succeeded or the row already
			// existed, and the update's result becomes this method's return value.
			if (errorCode == "" && errorMessage != "") 
				errorCode = this.SQLHandler_UpdateDocumentError(serverName, databaseName, trackingId, docType, errorMessage);

			return errorCode;
		}
          
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_UpdateDocumentError(string serverName, string databaseName, string trackingId, string documentType, string errorMessage)
		{
			string traceIt = "Start";
			string res = "";
			string sqlStatement = "";
			string toErrorMessage = "";
			// An empty errorMessage leaves toErrorMessage "", so the update clears the stored
			// ErrorMessage.
			if (errorMessage != "") 
			{
				// Single quotes are removed before escaping, so MakeXmlText never produces
				// "&apos;" for this message.
				toErrorMessage = errorMessage.Replace("'","");
				toErrorMessage = MakeXmlText(toErrorMessage);
				// The cap of 7800 is applied after entity escaping.
				if (toErrorMessage.Length > 7800)
				{
					// E.g. if "&amp;" starts at index 7797, the cut keeps "&am" at the end.
					toErrorMessage = toErrorMessage.Substring(0, 7800);
					// An entity that the cut splits, such as "&am", is replaced with a space, so
					// the stored text never ends in part of an entity.
					if(toErrorMessage.LastIndexOf('&') > toErrorMessage.LastIndexOf(';')) toErrorMessage = toErrorMessage.Substring(0, toErrorMessage.LastIndexOf('&')) + " ";
				}
			}
			string[] sqlParmNames  = new string[3];
			string[] sqlParmValues = new string[3];
			sqlParmNames[0]  = "@err";
			sqlParmValues[0] = toErrorMessage;
			sqlParmNames[1]  = "@trackingId";
			sqlParmValues[1] = trackingId;
			sqlParmNames[2]  = "@documentType";
			sqlParmValues[2] = documentType;
			// The row must match both tracking id and document type; if none match, the update
			// changes nothing and still returns "".
			sqlStatement = "Update tblDocument Set ErrorMessage = " + sqlParmNames[0] + " Where TrackingId = " + sqlParmNames[1] + " And [Document Type] = " + sqlParmNames[2];

			try
			{
				traceIt = "Update document";
				this.SqlRun(serverName, databaseName, sqlStatement, sqlParmNames, sqlParmValues);
			}
			catch (Exception ex)
			{
				res = "Error. TSHandler.Handler.SQLHandler_UpdateDocumentError: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " trackingId=" + trackingId + " sqlStatement=" + sqlStatement + ". Exception=" + ex.Message;
			}
			return res;
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string SQLHandler_InsertIntoExchangeTable(string serverName, string databaseName, string ledgerName, string toEAN, string fromEAN, string trackingId, string userId, string errorMessage, string SDresponse, string certificateSubject, string nameSpace, string root, string tableid, string documentid, string SenderPartyIdentifierType, string ReceiverPartyIdentifierType, string CustomizationID, string status)
		{
			string traceIt = "Start"; 
			string errorCode = "";
			string quote = "'";
			string replaceQuote = "´";
			string sqlStatement = "";
			string toErrorMessage = "";
			// The 0 or 1 flag is inserted into the statement as literal text for the Validation
			// Error column, since it can only take these two values.
			string sqlErrorValue = "0";

			if (errorMessage != "")
			{
				sqlErrorValue = "1" ;
				// Single quotes become an acute accent and the text is cut to 250 characters, so
				// the error column gets at most 250 characters.
				toErrorMessage = errorMessage.Replace(quote, replaceQuote);
				if (toErrorMessage.Length > 250) toErrorMessage = toErrorMessage.Substring(0, 250);
			}
					
			// Status is always 1; Date gets style 21 cut to ten characters (yyyy-mm-dd), and Time
			// gets the fixed date prefix followed by style 108 (hh:mi:ss).
			sqlStatement = "Insert Into [" + EscapeIdentifier(ledgerName) + "$NS TS Exchange] \r\n                (Status, \r\n                [Validation Error], \r\n                [Sender Party Identifier], \r\n                [Receiver Party Identifier], \r\n                Date, \r\n                Time, \r\n                [User ID], \r\n                [Tracking ID], \r\n                [SendDocument Response], \r\n                [Sender Certificate], \r\n                [Navision Error], \r\n                [Namespace], \r\n                [Root],\r\n                TS_Status,\r\n                TS_TableId,\r\n                TS_DocumentId,\r\n                [Sender Party Identifier Type],\r\n                [Receiver Party Identifier Type],\r\n                [CustomizationID],  \r\n                [Error Message]) \r\n                 values(1," + sqlErrorValue + ",@fromEAN,@toEAN,convert(varchar(10), GETDATE(), 21),('1754-01-01 ' + convert(varchar(10), GETDATE(), 108)),@userID,@trackingID,@sdResponse,@certificateSubject,'',@nameSpace,@root,@status,@tableID,@documentID,@SenderPartyIdentifierType,@ReceiverPartyIdentifierType,@CustomizationID,@Error)";
				
			try
			{
				traceIt = "Insert Exchange";
				// The full statement is added to the trace so that a failure reports it in the
				// returned text.
				traceIt = traceIt + "/sqlstatement=" + sqlStatement;
				using (SqlConnection myConnection = new SqlConnection("Data Source=" + serverName + ";Initial Catalog=" + databaseName + ";Integrated Security=SSPI;Persist Security Info=False;Connect Timeout=10"))
				{
					myConnection.Open();
					SqlCommand updCommand = new SqlCommand(sqlStatement, myConnection);
					updCommand.Parameters.AddWithValue ("fromEAN", fromEAN);
					updCommand.Parameters.AddWithValue ("toEAN", toEAN);
					// userId is stored upper-cased; a null userId or SDresponse throws here and
					// comes back as error text.
					updCommand.Parameters.AddWithValue ("userID", userId.ToUpper());
					updCommand.Parameters.AddWithValue ("trackingID", trackingId);
					updCommand.Parameters.AddWithValue ("sdResponse", SDresponse.Replace("'",""));
					updCommand.Parameters.AddWithValue ("certificateSubject", certificateSubject);
					updCommand.Parameters.AddWithValue ("nameSpace", nameSpace);
					updCommand.Parameters.AddWithValue ("root", root);
					updCommand.Parameters.AddWithValue ("status", status);
					updCommand.Parameters.AddWithValue ("tableID", tableid);
					updCommand.Parameters.AddWithValue ("documentID", documentid);
					updCommand.Parameters.AddWithValue ("SenderPartyIdentifierType", SenderPartyIdentifierType);
					updCommand.Parameters.AddWithValue ("ReceiverPartyIdentifierType", ReceiverPartyIdentifierType);
					updCommand.Parameters.AddWithValue ("CustomizationID", CustomizationID);
					updCommand.Parameters.AddWithValue ("Error", toErrorMessage.Replace("'",""));
					updCommand.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				errorCode = "Error. TSHandler.Handler.SQLHandler_InsertExchange: TraceIt=" + traceIt + " serverName=" + serverName + " databaseName=" + databaseName + " ledgerName=" + ledgerName + " trackingId=" + trackingId + " sqlStatement=" + sqlStatement + ". Exception=" + ex.Message;
			}
			return errorCode;
		}
#endregion
        
#region Public ENCODINGHandler  functions
		//------------------------------------------------------------------------------------------------------------
		public string ToUTF8String(string stringToConvert)
		{
			// The string is encoded to ISO-8859-1 bytes, converted to UTF-8 and decoded again, so
			// Latin-1 characters come back unchanged and characters outside ISO-8859-1 are
			// replaced by the encoding's fallback.
			Encoding iso = Encoding.GetEncoding("ISO-8859-1");
			byte[] utfBytes1 = iso.GetBytes(stringToConvert);
			Encoding utf = Encoding.UTF8;
			byte[] utfBytes = Encoding.Convert(iso, utf, utfBytes1);
			return utf.GetString(utfBytes);
		}
        
		//------------------------------------------------------------------------------------------------------------
		public string ReplaceXmlEntityReferences(string xmlString)
		{
			// The ampersand is replaced first, so the entities added by later replacements are not
			// escaped twice, e.g. "a<b & 'c'" becomes "a&lt;b &amp; &apos;c&apos;".
			return xmlString.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("'","&apos;").Replace("\"", "&quot;");
		}
#endregion

#region Public UDDIHandler functions
		//------------------------------------------------------------------------------------------------------------
		public string UDDIHandler_GetUDDIValues(string toEAN, string documentTypeUDDIId, string uddiUrl, string uddiUrlBackup, out string instances)
		{
			string result = "";
			string traceIt = "";
			string certSerialNumber = "";
            string endpoint = "";
			string nks_profile_name = "";
			string nks_place_holder = "";
			bool nks_found = false;

			string OIO_INV3_FORMAT = "uddi:cd8a1434-ae29-4f6d-a26d-f0f25f2d3da6";
			string OIO_INV3_PROFILE_NAME = "OIOXML Elektronisk Regning";

			string OIO_CRD3_FORMAT = "uddi:45533597-5a1a-4c15-bea1-ff3e9ebe5c29";
			string OIO_CRD3_PROFILE_NAME = "OIOXML Elektronisk Kreditnota";

			string NKS_FORMAT = "uddi:fbc05a80-bde5-11dc-a81d-bfc65441a808";
			string NKS_PROFILE_NAME = "NKS2.0";

			instances = "";
			try
			{
				// Three document type keys choose a fallback profile name and id for the
				// placeholder instance below; any other key leaves both empty, so no placeholder
				// is ever added for it.
				switch (documentTypeUDDIId.ToLower())
				{
					case "uddi:bc99bb01-80f9-4f52-89dc-edf7732c56f9":
						nks_profile_name = OIO_INV3_PROFILE_NAME;
						nks_place_holder = OIO_INV3_FORMAT;
						break;
					case "uddi:3bbc9cf0-3c4c-11dc-98be-6976502198bd":
						nks_profile_name = OIO_CRD3_PROFILE_NAME;
						nks_place_holder = OIO_CRD3_FORMAT;
						break;
					case "uddi:f283bd90-a247-11dc-a80b-bfc65441a808":
						nks_profile_name = NKS_PROFILE_NAME;
						nks_place_holder = NKS_FORMAT;
						break;
				}

				// Prepare UDDI
				traceIt += "/Prepare UDDI";
				// This overload always uses the identifier type "EAN"; the other overload takes
				// the type from its caller.
				Identifier toReceiverEanId = new Identifier("EAN", toEAN);
				UddiId documentTypeUDDIKey = new UddiGuidId(documentTypeUDDIId, true);

				// Prepare BIS urls and Registry
				traceIt += "/Set UDDI Config";
				UddiConfig uddiConfig = new UddiConfig();
				Registry lookupRegistryFallbackEndpoints = new Registry();  // Needed PrioritizedRegistryList
				lookupRegistryFallbackEndpoints.Endpoints = new List<string>();
				// Both URLs go into one registry's endpoint list, primary first and backup second.
				lookupRegistryFallbackEndpoints.Endpoints.Add(uddiUrl);
				lookupRegistryFallbackEndpoints.Endpoints.Add(uddiUrlBackup);

				LookupRegistryFallbackConfig endpointLookupConfig = new LookupRegistryFallbackConfig();
				endpointLookupConfig.PrioritizedRegistryList = new List<Registry>();  // Needed endpointLookupConfig
				endpointLookupConfig.PrioritizedRegistryList.Add(lookupRegistryFallbackEndpoints);

				List<EndpointAddressTypeCode> wantedAddressTypes = new List<EndpointAddressTypeCode>(); 
				// A single default EndpointAddressTypeCode value is requested for the lookup.
				wantedAddressTypes.Add(default(EndpointAddressTypeCode)); // list of wanted addresstypes to return from Uddi lookup

				// Set UDDI parameters
				traceIt += "/Set UDDI Parameters";
				LookupParameters lookupParameters = new LookupParameters
				(toReceiverEanId, documentTypeUDDIKey, wantedAddressTypes);

				// Make UddiLookupClient
				traceIt += "/Make UddiLookupClient";
				RegistryLookupClient uddiClient = new RegistryLookupClient(endpointLookupConfig);

				// The configuration path is added to the trace so that a lookup failure shows
				// which configuration file was in use.
				traceIt = traceIt + "/Lookup RaspConfigFile = " + ConfigurationHandler.ConfigFilePath;
				traceIt += "/Lookup";
				List<UddiLookupResponse> lookupResults = uddiClient.Lookup(lookupParameters);

				traceIt += "/Check Count";
				// Get list of endpoints and certificates
				if (lookupResults.Count > 0)
				{
					traceIt += "/Get UrlAndCertificate";
					// Only the first lookup result is used here; the endpoint and certificate
					// subject are XML-escaped because they are placed inside element text.
					certSerialNumber = ReplaceXmlEntityReferences(lookupResults[0].CertificateSubjectSerialNumber.SubjectString);
					endpoint = ReplaceXmlEntityReferences(lookupResults[0].EndpointAddress.GetKeyAsString());
					
					// Get correct process profile instance
					traceIt += "/Loop Processes";  
					// This overload reads the Processes collection, while the other one reads
					// ProcessRoles.
					foreach (ProcessRoleDefinition profileInfo in lookupResults[0].Processes)
					{
						nks_found = true;
						// The endpoint and certificate are escaped above; the profile values are
						// joined in as they are.
						instances = instances + "<Instance><EndPointUri>" + endpoint 
							+ "</EndPointUri><Certificate>" + certSerialNumber + "</Certificate>"
							+ "<ProfileName>" + profileInfo.Name
							+ "</ProfileName><Profile>" + profileInfo.ProcessDefinitionId.ID
							+ "</Profile></Instance>";
					}
					
					// Current codes: uddi:cd8a1434-ae29-4f6d-a26d-f0f25f2d3da6, uddi:45533597-5a1a-4c15-bea1-ff3e9ebe5c29, uddi:fbc05a80-bde5-11dc-a81d-bfc65441a808
					if (!nks_found && nks_place_holder != "" )
					{
						// Add place holder code
						traceIt += "/Hack";
						// The placeholder is added only when the first result had no processes and
						// the document type was one of the three keys, and it reuses that result's
						// endpoint and certificate.
						instances = instances + "<Instance><EndPointUri>" + endpoint 
							+ "</EndPointUri><Certificate>" + certSerialNumber + "</Certificate>"
							+ "<ProfileName>" + nks_profile_name
							+ "</ProfileName><Profile>" + nks_place_holder
							+ "</Profile></Instance>";
					}
				}
				// Success is an empty result with the Instance elements in instances; an empty
				// instances list gives "Not found. ".
				if (instances == "") result = "Not found. ";
			}
			catch (Exception ex)
			{
				result = "Error. TraceIt: " + traceIt + " Exception: " + ex.Message;
			}
			return result;
		}

		//-------------------------------------------------------------------------------------------
		public string UDDIHandler_GetUDDIValues(string toEAN, string toKeyType, string documentTypeUDDIId, string uddiUrl, string uddiUrlBackup, out string instances)
		{
			string traceIt = "";

			traceIt += "/TSHandler Test Endpoint Values ";

			// This check runs before the try, so an empty EAN or key type is thrown to the caller
			// instead of returned as text, and a null value throws NullReferenceException here.
			if (toEAN.Equals("") || toKeyType.Equals(""))
			{
				throw new Exception("TSHandler: Invalid Endpoint Information: [toKeyType=" + toKeyType + " :::: toEAN=" + toEAN + "]");
			}
			// The key type is lower-cased, e.g. "EAN" becomes "ean", unlike the fixed "EAN" of the
			// other overload.
			Identifier toReceiverEanId = new Identifier(toKeyType.ToLower(), toEAN);
			string result = "";
			string certSerialNumber = "";
            string endpoint = "";

			string nks_profile_name = "";
			string nks_place_holder = "";
			bool nks_found = false;

			string OIO_INV3_FORMAT = "uddi:cd8a1434-ae29-4f6d-a26d-f0f25f2d3da6";    // Faktura 2.0 BII: Bestil v.1.0 til OIOXML Elektronisk Regning -> produktion [eksempel som anvender Faktura NemHandel specifikationen2.0]
			string OIO_INV3_PROFILE_NAME = "OIOXML Elektronisk Regning";

			string OIO_CRD3_FORMAT = "uddi:45533597-5a1a-4c15-bea1-ff3e9ebe5c29";    // Kreditnota 2.0 BII: Bestil v.1.0 til OIOXML Elektronisk Kreditnota -> produktion [eksempel som anvender Kreditnota NemHandel specifikationen2.0]
			string OIO_CRD3_PROFILE_NAME = "OIOXML Elektronisk Kreditnota";

			string NKS_FORMAT = "uddi:fbc05a80-bde5-11dc-a81d-bfc65441a808";        // NKS 2.0 specifikationen: Bestil v.1.0 til NKS2.0
			string NKS_PROFILE_NAME = "NKS2.0";

			instances = "";
			try
			{

				switch (documentTypeUDDIId.ToLower())
				{
					case "uddi:bc99bb01-80f9-4f52-89dc-edf7732c56f9":
						nks_profile_name = OIO_INV3_PROFILE_NAME;
						nks_place_holder = OIO_INV3_FORMAT;
						break;
					case "uddi:3bbc9cf0-3c4c-11dc-98be-6976502198bd":
						nks_profile_name = OIO_CRD3_PROFILE_NAME;
						nks_place_holder = OIO_CRD3_FORMAT;
						break;
					case "uddi:f283bd90-a247-11dc-a80b-bfc65441a808":
						nks_profile_name = NKS_PROFILE_NAME;
						nks_place_holder = NKS_FORMAT;
						break;
				}
				// Prepare UDDI
				traceIt += "/Prepare UDDI";
				UddiId documentTypeUDDIKey = new UddiGuidId(documentTypeUDDIId, true);

				// Prepare BIS urls and Registry
				traceIt += "/Set UDDI Config";
				UddiConfig uddiConfig = new UddiConfig();
				Registry lookupRegistryFallbackEndpoints = new Registry();  // Needed PrioritizedRegistryList
				lookupRegistryFallbackEndpoints.Endpoints = new List<string>();
				lookupRegistryFallbackEndpoints.Endpoints.Add(uddiUrl);
				lookupRegistryFallbackEndpoints.Endpoints.Add(uddiUrlBackup);

				LookupRegistryFallbackConfig endpointLookupConfig = new LookupRegistryFallbackConfig();
				endpointLookupConfig.PrioritizedRegistryList = new List<Registry>();  // Needed endpointLookupConfig
				endpointLookupConfig.PrioritizedRegistryList.Add(lookupRegistryFallbackEndpoints);

				List<EndpointAddressTypeCode> wantedAddressTypes = new List<EndpointAddressTypeCode>(); 
				wantedAddressTypes.Add(default(EndpointAddressTypeCode)); // list of wanted addresstypes to return from Uddi lookup
                
				// Set UDDI parameters
				traceIt += "/Set UDDI Parameters";
				LookupParameters lookupParameters = new LookupParameters
					(toReceiverEanId, documentTypeUDDIKey , wantedAddressTypes);
                
				// Make UddiLookupClient
				traceIt += "/Make UddiLookupClient";
				RegistryLookupClient uddiClient = new RegistryLookupClient(endpointLookupConfig);
                
				traceIt = traceIt + "/Lookup RaspConfigFile = " + ConfigurationHandler.ConfigFilePath;
				traceIt += "/Lookup";
				List<UddiLookupResponse> lookupResults = uddiClient.Lookup(lookupParameters);
                
				traceIt += "/Check Count";
				// Get list of endpoints and certificates
				if (lookupResults.Count > 0)
				{
					// Unlike the other overload, every lookup result is used, and each process of
					// each result becomes one Instance element.
					foreach (UddiLookupResponse resp in lookupResults)
					{
						traceIt += "/Get UrlAndCertificate";
						certSerialNumber = resp.CertificateSubjectSerialNumber.SubjectString;
						// The certificate subject and the endpoint are escaped; the profile values
						// are joined in as they are.
						certSerialNumber = ReplaceXmlEntityReferences(certSerialNumber);
						endpoint = ReplaceXmlEntityReferences(resp.EndpointAddress.GetKeyAsString());
                    
						// Get correct process profile instance
						traceIt += "/Loop Processes";
						foreach (ProcessRoleDefinition profileInfo in resp.ProcessRoles)
						{
							nks_found = true;
							instances = instances + "<Instance><EndPointUri>" + endpoint 
								+ "</EndPointUri><Certificate>" + certSerialNumber + "</Certificate>"
								+ "<ProfileName>" + profileInfo.Name
								+ "</ProfileName><Profile>" + profileInfo.ProcessDefinitionId.ID
								+ "</Profile></Instance>";
						}
					}
					// Current codes: uddi:cd8a1434-ae29-4f6d-a26d-f0f25f2d3da6, uddi:45533597-5a1a-4c15-bea1-ff3e9ebe5c29, uddi:fbc05a80-bde5-11dc-a81d-bfc65441a808
					if (!nks_found && nks_place_holder != "" )
					{
						// Add place holder code
						traceIt += "/Hack";
						// The placeholder uses the endpoint and certificate of the last result in
						// the loop.
						instances = instances + "<Instance><EndPointUri>" + endpoint 
							+ "</EndPointUri><Certificate>" + certSerialNumber + "</Certificate>"
							+ "<ProfileName>" + nks_profile_name
							+ "</ProfileName><Profile>" + nks_place_holder
							+ "</Profile></Instance>";
					}
				}
				if (instances == "") result = "Not found. ";
			}
			catch (Exception ex)
			{
				// Concatenating InnerException calls its ToString, which adds its type, message
				// and stack trace, or nothing when it is null.
				result = "Error. TraceIt: " + traceIt + " Exception: " + ex.Message + ex.InnerException;
			}
			return result;
		}
#endregion

#region Public Error Handling functions
		//------------------------------------------------------------------------------------------------------------
		// Logs the error in the EventLog
		public string ERRORHandler_ErrorMessage(string classname, string methodname, string TraceIt, string errorEx)
		{
			// Only the exception text is XML-escaped in the returned text; the event log entry
			// below gets it unescaped.
			string errorCode = classname + "."+methodname + " - TraceIt=" + TraceIt + " - Exception="+MakeXmlText(errorEx);
			try
			{
				string logName = "Transportlag";
				// The first argument of EventLog.WriteEntry is the event source, and writing fails
				// when that source is not registered and the process cannot create it.
				EventLog.WriteEntry(logName,
					classname + "."+methodname+" failed at TraceIt: " + TraceIt + Environment.NewLine
					+ "Exception: " + errorEx, EventLogEntryType.Error, 88);
			}
			catch (Exception ex)
			{
				// On failure, the returned text also gets the write exception and the current
				// Windows account name.
				errorCode += ". TSHandler.Handler.ERRORHandler_ErrorMessage got this Exception=" + ex.Message;
				errorCode += ". User=" + System.Security.Principal.WindowsIdentity.GetCurrent().Name; 
				string logName = "Transportlag";
				// This second write, with event id 89, is outside any try, so an exception from it
				// reaches the caller.
				EventLog.WriteEntry(logName,
					"TSHandler.Handler.ERRORHandler_ErrorMessage failed. TraceIt: " + TraceIt + Environment.NewLine 
					+ "Exception: " + ex.Message, EventLogEntryType.Error, 89);
			}
			return errorCode;
		}
        
		//------------------------------------------------------------------------------------------------------------
		// Returns the error message. 
		public string ERRORHandler_BuildErrorMessage(string classname, string methodname, string TraceIt, string timesec, string message)
		{
			// Only message is escaped; classname, methodname, TraceIt and timesec are inserted as
			// given and must not contain markup characters.
			string theMessage = MakeXmlText (message);
			// The cap is applied after escaping; an entity that the cut splits is dropped, so the
			// XML stays well formed.
			if (theMessage.Length > 1024)
			{
				theMessage = theMessage.Substring(0,1024);
				// E.g. a 1030-character escaped text with "&lt;" at index 1022 is cut to 1024,
				// leaving "&l", which is then dropped to give 1022 characters.
				if (theMessage.LastIndexOf('&') > theMessage.LastIndexOf(';')) theMessage = theMessage.Substring(0, theMessage.LastIndexOf('&'));
			}
			// The XML always has Status ERROR, so callers can read failures from a TSRoot
			// document.
			return "<TSRoot><Status>ERROR</Status><Message>" + classname + "."+ methodname + ". TraceIt=" + TraceIt + ". Message=" + theMessage + "</Message><Time>" + timesec + "</Time></TSRoot>";
		} 
#endregion

#region Private functions
		//------------------------------------------------------------------------------------------------------------
		private DataTable SqlSelect(string sqlServer, string sqlDatabase, string sqlStatement, System.Data.CommandType cType, string[] sqlParmNames, string[] sqlParmValues)
		{
			// The table gets its columns from the result set, so a query with no rows still
			// returns a table with columns but no rows.
			DataTable dt = new DataTable();
			// The using block closes the connection also when Open, AddWithValue or Fill throws;
			// the exception then goes to the caller.
			using (SqlConnection myConnection = new SqlConnection("Data Source=" + sqlServer + ";Initial Catalog=" + sqlDatabase + ";Integrated Security=SSPI;Persist Security Info=False;Connect Timeout=10"))
			{
				myConnection.Open();
				SqlCommand myCommand = new SqlCommand(sqlStatement, myConnection);
				// Text runs sqlStatement as a query, while StoredProcedure treats it as a
				// procedure name.
				myCommand.CommandType = cType;
				int i;
				// The names array sets the loop count; values are matched by index, so a shorter
				// values array throws IndexOutOfRangeException.
				for (i = 0; i < sqlParmNames.Length; i++) myCommand.Parameters.AddWithValue(sqlParmNames[i], sqlParmValues[i]);
				SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
				myDataAdapter.ReturnProviderSpecificTypes = g_returnProviderSpecifikTypes;  // if null is passed in the SP and the param is not used, length of varchar will be injected.
				// Fill runs on the already open connection and adds every returned row to dt.
				myDataAdapter.Fill(dt);
				myConnection.Close();
				myDataAdapter  = null;
				myCommand      = null;
			}
			return dt;
		}

		//------------------------------------------------------------------------------------------------------------
		private void SqlRun(string sqlServer, string sqlDatabase, string sqlStatement, string[] sqlParmNames, string[] sqlParmValues)
		{
			// No CommandType is set, so the statement runs as text; the number of affected rows is
			// not returned.
			using (SqlConnection myConnection = new SqlConnection("Data Source=" + sqlServer + ";Initial Catalog=" + sqlDatabase + ";Integrated Security=SSPI;Persist Security Info=False;Connect Timeout=10"))
			{
				myConnection.Open();
				SqlCommand myCommand = new SqlCommand(sqlStatement, myConnection);
				int i;
				// The parameters are matched by index as in SqlSelect, and AddWithValue infers an
				// NVarChar type from each string value.
				for (i = 0; i < sqlParmNames.Length; i++) myCommand.Parameters.AddWithValue (sqlParmNames[i], sqlParmValues[i]);
				myCommand.ExecuteNonQuery();
			}
		}

		//------------------------------------------------------------------------------------------------------------
		// Escapes a name used inside a bracketed SQL identifier
		private string EscapeIdentifier(string name)
		{
			// A null name returns null, which string concatenation treats as "", so the table name
			// becomes "[$NS TS ...]".
			if (name == null) return null;
			return name.Replace("]", "]]");
		}

		//------------------------------------------------------------------------------------------------------------
		// Used by XMLHandler_GetInfo, XMLHandler_GetNode
		public string BuildXPath(string xpath)
		{
			// Each name is wrapped in a name() test, so elements match by qualified name
			// regardless of namespace URI.
			string xp = "/";
			string[] segments = xpath.Split('/');
			if (segments.GetUpperBound(0) > 0)
			{
				foreach (string segment in segments)
				{
					// A leading or doubled slash gives an empty segment and a test name()='',
					// which matches no element, so the whole path finds nothing.
					xp = xp + "/*[name()='" + segment + "']";
				}
			}
			else
			{
				// A name containing an apostrophe breaks the quoted literal, and the XPath then
				// throws when evaluated; the callers turn that into error text or null.
				xp = "//*[name()='" + xpath + "']";
			}
			return xp;
		}

		//------------------------------------------------------------------------------------------------------------
		// Used by ERRORHandler_ErrorMessage, ERRORHandler_BuildErrorMessage, SQLHandler_UpdateDocumentError
		public string MakeXmlText(string theText)
		{
			char quote = Convert.ToChar(34); 
			// The ampersand is replaced first so later entities stay single-escaped; a null
			// theText throws NullReferenceException.
			string tmpStr = theText.Replace("&", "&amp;");
			tmpStr = tmpStr.Replace("<", "&lt;");
			tmpStr = tmpStr.Replace(">", "&gt;");
			tmpStr = tmpStr.Replace("'", "&apos;");
			// Character 34 is the double quote, so the five XML special characters all become
			// entities, as in ReplaceXmlEntityReferences.
			tmpStr = tmpStr.Replace(quote.ToString(), "&quot;");
			return tmpStr;
		}

		//------------------------------------------------------------------------------------------------------------
		// Used by XMLHandler_SchemaValidate
		private void SchemaValidationEventHandler(object sender, ValidationEventArgs args)
		{
			// Count the events.
			eventCount +=1;
			// Append the message
			eventMessage = eventMessage + eventCount.ToString() + ") " + args.Message;
		}
#endregion

	}
} //end of namespace talrenix.dk.Transportlag.TSHandler
