/*
 * Checks the handler's SQL Server reads and writes against a live Transportlag database: setup and
 * profile lookups, document logging and read-back, the exchange table and stored procedures. Query
 * reaches the same server directly to seed rows and to read back what the handler stored. NewId
 * gives each test fresh keys, so rows left by earlier runs do not collide. Handler calls return
 * the empty string on success and an error text otherwise.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using talrenix.dk.Transportlag.TSHandler;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    // Runs against the SQL Server stand-in that stubs/sqlserver/with-sqlserver.sh starts.
    public class HandlerSqlTests
    {
        private const string Database = "Transportlag";
        /// <summary>
        /// SQLSERVER_NAME overrides the server. The fallback is written in host,port form.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("SQLSERVER_NAME") ?? "localhost,14330";
        private readonly Handler handler = new Handler();

        private static DataTable Query(string sql)
        {
            // Uses Windows integrated login, so the connection string holds no user or password.
            using (SqlConnection connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + Database + ";Integrated Security=SSPI"))
            {
                DataTable table = new DataTable();
                // Also runs Insert and Create Procedure statements. The adapter opens and closes
                // the connection itself, and a statement that returns no result set leaves the
                // table empty.
                new SqlDataAdapter(sql, connection).Fill(table);
                return table;
            }
        }

        private static string NewId()
        {
            // 32 hexadecimal digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }

        private static XmlDocument Document(string text)
        {
            XmlDocument doc = new XmlDocument();
            // The text goes in unescaped, so callers must pass no markup characters. An apostrophe
            // is fine in element content.
            doc.LoadXml("<Invoice><Note>" + text + "</Note></Invoice>");
            return doc;
        }

        [Fact]
        public void SetupTablesAreReadByTheirKeys()
        {
            string ean = NewId();
            // One value serves as both company EAN and profile code, so each lookup below finds
            // exactly one row. Tables whose names start with the ledger name and a dollar sign
            // belong to that ledger.
            Query("Insert Into [NS TS Integration Setup] ([COMPANY EAN]) values ('" + ean + "'); Insert Into [CRONUS$NS TS Profile] (Code) values ('" + ean + "');"
                + "Insert Into [CRONUS$NS TS Schematron Setup] values ('urn:ns', '" + ean + "', 'OIOUBL-2.02'); Insert Into [CRONUS$NS TS Document Type] values ('urn:ns', '" + ean + "', 'OIOUBL-2.02')");
            DataTable integration, profile, schematron, doctypes;

            Assert.Equal("", handler.SQLHandler_SelectIntegration(Server, Database, ean, out integration));
            Assert.Equal("", handler.SQLHandler_SelectNSTSProfile(Server, Database, ean, "CRONUS", out profile));
            Assert.Equal("", handler.SQLHandler_SelectSchematronSetup(Server, Database, "urn:ns", ean, "OIOUBL-2.02", "CRONUS", out schematron));
            // The document type row is stored under OIOUBL-2.02 but requested under 2.01. The
            // version is part of the key, so the result is an empty table, not an error.
            Assert.Equal("", handler.SQLHandler_SelectDocTypes(Server, Database, "urn:ns", ean, "OIOUBL-2.01", "CRONUS", out doctypes));

            Assert.Equal(ean, Assert.Single(integration.Rows.Cast<DataRow>())["COMPANY EAN"]);
            Assert.Equal(ean, Assert.Single(profile.Rows.Cast<DataRow>())["Code"]);
            Assert.Equal("urn:ns", Assert.Single(schematron.Rows.Cast<DataRow>())["Namespace"]);
            Assert.Empty(doctypes.Rows);
        }

        [Fact]
        public void UnknownLedgerIsAnError()
        {
            DataTable profile;

            // The ledger name is spliced into the table name, so an unknown ledger means a missing
            // table. The error names the server and the table, and the output stays null.
            string error = handler.SQLHandler_SelectNSTSProfile(Server, Database, "P1", "NOLEDGER", out profile);

            Assert.StartsWith("Error. TSHandler.Handler.SQLHandler_SelectNSTSProfile: serverName=" + Server, error);
            Assert.Contains("NOLEDGER$NS TS Profile", error);
            Assert.Null(profile);
        }

        [Fact]
        public void LoggedDocumentIsReadBackAndADuplicateOnlyUpdatesTheError()
        {
            string trackingId = NewId(), refId = NewId();
            string longText = new string('ø', 9000);

            Assert.Equal("", handler.SQLHandler_InsertIntoLoggingDb(Server, Database, trackingId, "5790000000012", "5790000000029", "Invoice", refId, "", Document("O'Brien " + longText)));
            // The tracking id is reused here. The stored document is not replaced; only the error
            // message changes, and it is stored escaped, as the read-back shows.
            Assert.Equal("", handler.SQLHandler_InsertIntoLoggingDb(Server, Database, trackingId, "5790000000012", "5790000000029", "Invoice", refId, "Schema <error>", Document("second")));
            // This call uses a new tracking id with the same ref id.
            Assert.Equal("", handler.SQLHandler_InsertIntoLoggingDb(Server, Database, NewId(), "5790000000012", "5790000000029", "Invoice", refId, "", Document("reply")));

            string errorMessage, documentType;
            XmlDocument document;
            Assert.Equal("", handler.SQLHandler_SelectDocument(Server, Database, trackingId, out errorMessage, out documentType, out document));
            // All 9000 'ø' come back, so the stored document is not cut short.
            Assert.Equal("O'Brien " + longText, document.DocumentElement.InnerText);
            Assert.Equal("Schema &lt;error&gt;", errorMessage);
            Assert.Equal("Invoice", documentType);

            DataTable refDocuments;
            Assert.Equal("", handler.SQLHandler_SelectRefDocuments(Server, Database, refId, out refDocuments));
            // Two tracking ids share the ref id. The duplicate insert added no row.
            Assert.Equal(2, refDocuments.Rows.Count);
        }

        [Fact]
        public void MissingDocumentIsAnError()
        {
            string errorMessage, documentType;
            XmlDocument document;

            string error = handler.SQLHandler_SelectDocument(Server, Database, NewId(), out errorMessage, out documentType, out document);

            // When no row exists, the error names the DataRow step and the document output is
            // null.
            Assert.StartsWith("Error. TSHandler.Handler.SQLHandler_SelectDocument: TraceIt=DataRow", error);
            Assert.Null(document);
        }

        [Fact]
        public void DocumentErrorIsCutWithoutAPartOfAnEntity()
        {
            string trackingId = NewId();
            handler.SQLHandler_InsertIntoLoggingDb(Server, Database, trackingId, "1", "2", "Order", "", "", Document("x"));

            // 7797 'x' plus an escaped "&amp;" cannot be kept whole. The entity is dropped, and
            // the stored text ends in a single space instead of a cut entity.
            Assert.Equal("", handler.SQLHandler_UpdateDocumentError(Server, Database, trackingId, "Order", new string('x', 7797) + "&"));

            Assert.Equal(new string('x', 7797) + " ", Query("Select ErrorMessage From tblDocument Where TrackingId = '" + trackingId + "'").Rows[0][0]);
        }

        [Fact]
        public void ExchangeRowIsWritten()
        {
            string trackingId = NewId();

            // The error text carries an apostrophe and 300 'e', and the certificate carries an
            // apostrophe.
            Assert.Equal("", handler.SQLHandler_InsertIntoExchangeTable(Server, Database, "CRONUS", "5790000000029", "5790000000012", trackingId, "erpuser", "It's " + new string('e', 300),
                "OK", "CN=O'Brien", "urn:ns", "Invoice", "18", "SO-1", "GLN", "GLN", "OIOUBL-2.02", "2"));

            DataRow row = Query("Select * From [CRONUS$NS TS Exchange] Where [Tracking ID] = '" + trackingId + "'").Rows[0];
            // The user id is stored upper-cased.
            Assert.Equal("ERPUSER", row["User ID"]);
            // The certificate keeps its apostrophe unchanged.
            Assert.Equal("CN=O'Brien", row["Sender Certificate"]);
            Assert.Equal(1, Convert.ToInt32(row["Validation Error"]));
            // In the error message the apostrophe becomes an acute accent and the text is cut to
            // 250 characters: "It´s " is 5 of them, leaving 245 'e'.
            Assert.Equal("It´s " + new string('e', 245), row["Error Message"]);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), row["Date"].ToString().Substring(0, 10));
            // Date holds today, and Time holds a clock time on the fixed date 1754-01-01.
            Assert.Matches(@"^1754-01-01 \d\d:\d\d:\d\d$", row["Time"].ToString());
        }

        [Fact]
        public void StoredProcedureIsCalledWithItsParameters()
        {
            string refId = NewId();
            // Returns the tracking ids that have a given ref id and document type.
            Query("Create Procedure [DocumentsByRef] @ref nvarchar(50), @type nvarchar(50) As Select TrackingId From tblDocument Where RefTrackingId = @ref And [Document Type] = @type");
            handler.SQLHandler_InsertIntoLoggingDb(Server, Database, NewId(), "1", "2", "Order", refId, "", Document("x"));
            handler.SQLHandler_InsertIntoLoggingDb(Server, Database, NewId(), "1", "2", "Invoice", refId, "", Document("y"));
            DataTable result;

            // Names and values pair by position, so @ref gets refId and @type gets Order. Only the
            // Order row of the two matches.
            Assert.Equal("", handler.SQLHandler_SelectViaStoredProcedure(Server, Database, "DocumentsByRef", new[] { "@ref", "@type" }, new[] { refId, "Order" }, out result));

            Assert.Equal(1, result.Rows.Count);
            // An unknown procedure fails at the DataTable step, and the message names
            // SelectViaStoredProcedure without the SQLHandler_ prefix.
            Assert.StartsWith("Error. TSHandler.Handler.SelectViaStoredProcedure: TraceIt=DataTable",
                handler.SQLHandler_SelectViaStoredProcedure(Server, Database, "NoSuchProcedure", new string[0], new string[0], out result));
        }

        [Fact]
        public void UnreachableServerIsAnError()
        {
            // No server listens on port 1. The error names the insert step and the server before
            // the exception text.
            Assert.StartsWith("Error. TSHandler.Handler.SQLHandler_InsertIntoLoggingDb: TraceIt=Insert document serverName=localhost,1 ",
                handler.SQLHandler_InsertIntoLoggingDb("localhost,1", Database, NewId(), "1", "2", "Order", "", "", Document("x")));
        }
    }
}
