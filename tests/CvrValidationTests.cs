/*
 * Drives the CVR search manager with input it has to refuse, and checks the XML it returns in
 * place of a lookup result. Call fills the request, parses the returned string, and each test
 * reads Status, Message, TypeOfId and CVRInfo under TSRoot.
 */
using System.Xml;
using talrenix.dk.Transportlag.TSCVR30Manager;
using talrenix.dk.Transportlag.TSCVR30Objects;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    public class CvrValidationTests
    {
        private static XmlDocument Call(string typeOfId, string typeOfRequest, string userId, string number, string name)
        {
            CVR30NavisionInput input = new CVR30NavisionInput();
            input.NSTypeOfId = typeOfId;
            input.NSTypeOfRequest = typeOfRequest;
            input.userId = userId;
            // The password is fixed, so in the credential row only the empty user id causes the
            // error.
            input.password = "pw";
            input.unitIdentifier = number;
            input.searchName = name;
            string trace = "";
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on text that is not well-formed, which fails the test before any
            // assertion runs.
            doc.LoadXml(new CVR30SearchManager().GetCVR30Response(input, ref trace));
            return doc;
        }

        /// <summary>
        /// Each row trips one check. "cvr" with FAX passes the id check, and "name" comes back as
        /// 'NAME', so both are matched without regard to case. TELEPHONE needs the Number field,
        /// just as NUMBER does.
        /// </summary>
        [Theory]
        [InlineData("XYZ", "NUMBER", "user", "12345678", null, "TypeOfId er ugyldig. Gyldige værdier er CVR, PNR")]
        [InlineData("cvr", "FAX", "user", "12345678", null, "TypeOfRequest er ugyldig. Gyldige værdier er NUMBER, NAME, ADDRESS, NAMEADDRESS, TELEPHONE")]
        [InlineData("CVR", "NUMBER", "", "12345678", null, "UserID/Password mangler værdier. Gyldige felter er UserId, Password")]
        [InlineData("PNR", "NUMBER", "user", "", null, "TypeOfRequest 'NUMBER' mangler værdier. Gyldige felter er Number")]
        [InlineData("CVR", "name", "user", null, "", "TypeOfRequest 'NAME' mangler værdier. Gyldige felter er Name")]
        [InlineData("PNR", "TELEPHONE", "user", null, null, "TypeOfRequest 'TELEPHONE' mangler værdier. Gyldige felter er Number")]
        public void RefusedInputAnswersErrorWithWholeMessage(string typeOfId, string typeOfRequest, string userId, string number, string name, string message)
        {
            XmlDocument doc = Call(typeOfId, typeOfRequest, userId, number, name);

            Assert.Equal("ERROR", doc.SelectSingleNode("/TSRoot/Status").InnerText);
            Assert.Equal(message, doc.SelectSingleNode("/TSRoot/Message").InnerText);
            // The id type is echoed exactly as it was sent, so the "cvr" row expects "cvr" back.
            Assert.Equal(typeOfId, doc.SelectSingleNode("/TSRoot/TypeOfId").InnerText);
            Assert.Null(doc.SelectSingleNode("/TSRoot/CVRInfo"));
        }

        [Fact]
        public void MissingTypeOfIdStillAnswersXml()
        {
            XmlDocument doc = Call(null, "NUMBER", "user", "1", null);

            Assert.Equal("ERROR", doc.SelectSingleNode("/TSRoot/Status").InnerText);
            // With no id type the exact text is left open, and the answer only has to be an ERROR
            // that still parses.
            Assert.NotEqual("", doc.SelectSingleNode("/TSRoot/Message").InnerText);
        }
    }
}
