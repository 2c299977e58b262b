/*
 * Exercises the handler's configuration, file, text-encoding and error-reporting helpers. The
 * configuration test writes a temporary config file, starts a second application domain that uses
 * it, runs ReadSettings there and carries the results back through domain data. The other tests
 * call one shared handler directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using talrenix.dk.Transportlag.TSHandler;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    public class HandlerHostTests
    {
        private readonly Handler handler = new Handler();

        // Runs in a host domain whose configuration file holds the appSettings.
        private static void ReadSettings()
        {
            Handler host = new Handler();
            // The string array can cross back to the test through domain data. The expected order
            // is: the present key through both getters, the absent key (null, then ""), and the
            // lower-case key, which gives "" because keys match by exact case.
            AppDomain.CurrentDomain.SetData("values", new[]
            {
                host.CONFIGHandler_GetKeyValue("SchematronFolder"), host.CONFIGHandler_GetKeyValueOrEmptyString("SchematronFolder"),
                host.CONFIGHandler_GetKeyValue("NoSuchKey"), host.CONFIGHandler_GetKeyValueOrEmptyString("NoSuchKey"),
                host.CONFIGHandler_GetKeyValueOrEmptyString("schematronfolder")
            });
        }

        [Fact]
        public void ConfigurationValuesComeFromTheHostsAppSettings()
        {
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, "<configuration><appSettings><add key='SchematronFolder' value='/srv/schematron' /></appSettings></configuration>");
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = configFile;
            AppDomain host = AppDomain.CreateDomain("host", null, setup);
            try
            {
                // DoCallBack takes the static method. The domain is unloaded before the config
                // file is deleted.
                host.DoCallBack(ReadSettings);
                Assert.Equal(new[] { "/srv/schematron", "/srv/schematron", null, "", "" }, (string[])host.GetData("values"));
            }
            finally
            {
                AppDomain.Unload(host);
                File.Delete(configFile);
            }
        }

        [Fact]
        public void FileIsWrittenAsUtf8()
        {
            string fileName = Path.GetTempFileName();

            // Success is the empty string. The file must be the UTF-8 preamble followed by the
            // text's UTF-8 bytes, where Æ takes two bytes.
            Assert.Equal("", handler.FILEHandler_Write("<a>Æble</a>", fileName));
            Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("<a>Æble</a>")), File.ReadAllBytes(fileName));
            File.Delete(fileName);
            // After the temp file is deleted, a path beneath it names folders that do not exist,
            // and the writer lets the exception escape instead of returning an error text.
            Assert.Throws<DirectoryNotFoundException>(() => handler.FILEHandler_Write("x", Path.Combine(fileName, "no", "such.xml")));
        }

        [Fact]
        public void EncodingHelpers()
        {
            // The Danish letters survive, but the euro sign comes back as a question mark.
            Assert.Equal("Rødgrød med fløde ? 5", handler.ToUTF8String("Rødgrød med fløde € 5"));
            // Every ampersand is escaped, even the one that opens an existing &lt;, so the text is
            // escaped again on each pass. MakeXmlText gives the same result.
            Assert.Equal("a&amp;lt;b&lt;c&gt;&apos;&quot;", handler.ReplaceXmlEntityReferences("a&lt;b<c>'\""));
            Assert.Equal("a&amp;lt;b&lt;c&gt;&apos;&quot;", handler.MakeXmlText("a&lt;b<c>'\""));
        }

        [Fact]
        public void ErrorMessageIsLoggedAndReturnedEscaped()
        {
            // The returned text is escaped for embedding in XML. The event log entry keeps the raw
            // text in a different layout.
            string result = handler.ERRORHandler_ErrorMessage("Sender", "Send", "Step 3", "x < y");

            Assert.Equal("Sender.Send - TraceIt=Step 3 - Exception=x &lt; y", result);
            // Takes the newest Application log entry whose source is Transportlag.
            EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Last(e => e.Source == "Transportlag");
            Assert.Equal("Sender.Send failed at TraceIt: Step 3" + Environment.NewLine + "Exception: x < y", entry.Message);
            Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            Assert.Equal(88, entry.InstanceId);
        }

        [Fact]
        public void BuiltErrorMessageIsEscapedAndCut()
        {
            Assert.Equal("<TSRoot><Status>ERROR</Status><Message>Sender.Send. TraceIt=/Load. Message=a &amp; b</Message><Time>2</Time></TSRoot>",
                handler.ERRORHandler_BuildErrorMessage("Sender", "Send", "/Load", "2", "a & b"));
            // 300 '<' would escape to 1200 characters, but exactly 256 "&lt;" (1024 characters)
            // must come before </Message>.
            string cut = handler.ERRORHandler_BuildErrorMessage("C", "M", "T", "0", new string('<', 300));
            Assert.Contains("Message=" + string.Concat(Enumerable.Repeat("&lt;", 256)) + "</Message>", cut);
            // 1022 'x' plus "&amp;" makes 1027 characters. Rather than keep a cut "&a", the whole
            // entity is dropped and only the 1022 'x' remain.
            string splitEntity = handler.ERRORHandler_BuildErrorMessage("C", "M", "T", "0", new string('x', 1022) + "&");
            Assert.Contains("Message=" + new string('x', 1022) + "</Message>", splitEntity);
        }
    }
}
