using System.Linq;
using System.Xml;
using talrenix.dk.Transportlag.TSCVR30Manager;
using talrenix.dk.Transportlag.TSCVR30Objects;
using Xunit;

namespace talrenix.dk.Transportlag.Tests
{
    // Runs against the CVR stand-in that stubs/cvr/with-cvr.sh starts (data in stubs/cvr/units.xml).
    public class CvrLookupTests
    {
        /// <summary>
        /// Every optional field defaults to null, so each case sets only the fields its request
        /// kind needs. Passing any password other than the default cvrpass is how the refused-login
        /// case is produced.
        /// </summary>
        private static XmlDocument Call(string typeOfId, string typeOfRequest, string number, string name = null, string road = null, string house = null, string postalCode = null, string password = "cvrpass")
        {
            CVR30NavisionInput input = new CVR30NavisionInput();
            input.NSTypeOfId = typeOfId;
            input.NSTypeOfRequest = typeOfRequest;
            input.userId = "cvruser";
            input.password = password;
            input.unitIdentifier = number;
            input.searchName = name;
            input.streetName = road;
            input.streetBuildingIdentifier = house;
            input.postCodeIdentifier = postalCode;
            string trace = "";
            XmlDocument doc = new XmlDocument();
            // If the manager returns text that is not well-formed XML, LoadXml throws and the test
            // fails before any assertion runs.
            doc.LoadXml(new CVR30SearchManager().GetCVR30Response(input, ref trace));
            return doc;
        }

        private static string Text(XmlDocument doc, string xpath)
        {
            // SelectSingleNode gives null when nothing matches, so a missing element fails with a
            // NullReferenceException rather than an assertion message.
            return doc.SelectSingleNode(xpath).InnerText;
        }

        private static string[] Texts(XmlDocument doc, string xpath)
        {
            // Yields the texts in document order, or an empty array when nothing matches.
            return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        [Fact]
        public void LegalUnitByCvrNumber()
        {
            // Here the type of id and request are upper case; the next test uses lower case, so
            // both spellings are expected to work.
            XmlDocument doc = Call("CVR", "NUMBER", "11223344");

            Assert.Equal("OK", Text(doc, "/TSRoot/Status"));
            Assert.Equal("1", Text(doc, "/TSRoot/CVRInfo/LUCount"));
            Assert.Equal("2", Text(doc, "/TSRoot/CVRInfo/PUCountTotal"));
            Assert.Equal("Nordlys Transport ApS", Text(doc, "/TSRoot/CVRInfo/LU/LegalUnitName"));
            // An XPath union returns nodes in document order, so this expected string also fixes
            // the order in which the address and phone elements are written.
            Assert.Equal("Havnegade 12 8000 Aarhus C 140 86123456", string.Join(" ", Texts(doc, "/TSRoot/CVRInfo/LU/*[self::RoadName or self::HouseNumberFrom or self::PostalCode or self::PostalDistrict or self::POBox or self::Telephone]")));
            Assert.Equal("2", Text(doc, "/TSRoot/CVRInfo/LU/PUInfo/PUCount"));
            Assert.Equal(new[] { "1001234567", "1001234568" }, Texts(doc, "/TSRoot/CVRInfo/LU/PUInfo/ProductionUnitNumber"));
        }

        [Fact]
        public void ProductionUnitByPNumber()
        {
            XmlDocument doc = Call("pnr", "number", "1002345678");

            Assert.Equal("OK", Text(doc, "/TSRoot/Status"));
            Assert.Equal("1", Text(doc, "/TSRoot/CVRInfo/PUCount"));
            Assert.Equal("22334455", Text(doc, "/TSRoot/CVRInfo/PU/CVRnumber"));
            Assert.Equal("Fjord & Bakke Hellerup", Text(doc, "/TSRoot/CVRInfo/PU/ProductionUnitName"));
            Assert.Equal("2 tv 39401021", Text(doc, "/TSRoot/CVRInfo/PU/Floor") + " " + Text(doc, "/TSRoot/CVRInfo/PU/DoorNumber") + " " + Text(doc, "/TSRoot/CVRInfo/PU/Telephone"));
        }

        /// <summary>
        /// Each row gives the request kind, the number (which carries the phone in TELEPHONE rows),
        /// the name, road, house and postal code, then the one CVR number expected and its
        /// production-unit total. The lower-case name and road values expect matching to ignore
        /// case.
        /// </summary>
        [Theory]
        [InlineData("NAME", null, "grøn mølle", null, null, null, "33445566", 3)]
        [InlineData("ADDRESS", null, null, "strandvejen", "100", "2900", "22334455", 1)]
        [InlineData("NAMEADDRESS", null, "Nordlys", "Havnegade", "99", "8000", "11223344", 2)]
        [InlineData("TELEPHONE", "66131313", null, null, null, null, "33445566", 3)]
        public void LegalUnitSearch(string typeOfRequest, string number, string name, string road, string house, string postalCode, string cvr, int productionUnits)
        {
            XmlDocument doc = Call("CVR", typeOfRequest, number, name, road, house, postalCode);

            Assert.Equal("OK", Text(doc, "/TSRoot/Status"));
            Assert.Equal("1", Text(doc, "/TSRoot/CVRInfo/LUCount"));
            // PUCountTotal is compared as text, so the expected integer is turned into its decimal
            // string; for example, 3 becomes "3".
            Assert.Equal(productionUnits.ToString(), Text(doc, "/TSRoot/CVRInfo/PUCountTotal"));
            Assert.Equal(cvr, Text(doc, "/TSRoot/CVRInfo/LU/CVRnumber"));
        }

        /// <summary>
        /// pnrs lists the expected P-numbers separated by spaces, in document order. Its word count
        /// is the expected PUCount, so "1001234567 1001234568" expects 2.
        /// </summary>
        [Theory]
        [InlineData("NAME", null, "NORDLYS", null, null, null, "1001234567 1001234568")]
        [InlineData("ADDRESS", null, null, "Industrivej", "7B", "5000", "1003456790")]
        [InlineData("NAMEADDRESS", null, "mølle", "Industrivej", null, "5000", "1003456789 1003456790")]
        [InlineData("TELEPHONE", "98121212", null, null, null, null, "1003456791")]
        public void ProductionUnitSearch(string typeOfRequest, string number, string name, string road, string house, string postalCode, string pnrs)
        {
            XmlDocument doc = Call("PNR", typeOfRequest, number, name, road, house, postalCode);

            Assert.Equal("OK", Text(doc, "/TSRoot/Status"));
            Assert.Equal(pnrs.Split(' ').Length.ToString(), Text(doc, "/TSRoot/CVRInfo/PUCount"));
            Assert.Equal(pnrs, string.Join(" ", Texts(doc, "/TSRoot/CVRInfo/PU/ProductionUnitNumber")));
        }

        [Fact]
        public void NoHitAnswersOkWithZeroCounts()
        {
            // A number no unit has (get path) and a name no unit contains (search path) must both
            // count as no hit, not as an error.
            XmlDocument unknownNumber = Call("CVR", "NUMBER", "99999999");
            XmlDocument noHit = Call("PNR", "NAME", null, "Ingen Sådan");

            Assert.Equal("OK", Text(unknownNumber, "/TSRoot/Status"));
            // Comparing InnerXml requires CVRInfo to hold exactly the count elements, with no
            // empty LU or PU element and no whitespace between them.
            Assert.Equal("<LUCount>0</LUCount><PUCountTotal>0</PUCountTotal>", unknownNumber.SelectSingleNode("/TSRoot/CVRInfo").InnerXml);
            Assert.Equal("OK", Text(noHit, "/TSRoot/Status"));
            Assert.Equal("<PUCount>0</PUCount>", noHit.SelectSingleNode("/TSRoot/CVRInfo").InnerXml);
        }

        [Fact]
        public void RefusedLoginAnswersErrorWithTheClientsMessage()
        {
            XmlDocument get = Call("CVR", "NUMBER", "11223344", password: "wrong");
            // Outside this test, this TELEPHONE number is one the search finds, so only the wrong
            // password accounts for the error.
            XmlDocument search = Call("PNR", "TELEPHONE", "98121212", password: "wrong");

            Assert.Equal("ERROR", Text(get, "/TSRoot/Status"));
            Assert.StartsWith("Fejl ifm. CVR/PNR GET-søgning: CVRLegalUnitGetClient GetLUGresponse Service error: ", Text(get, "/TSRoot/Message"));
            Assert.Contains("Login refused", Text(get, "/TSRoot/Message"));
            Assert.Equal("ERROR", Text(search, "/TSRoot/Status"));
            Assert.StartsWith("Fejl ifm. SEARCH-søgning: CVRProductionUnitSearchClient GetPUSresponse Service error: ", Text(search, "/TSRoot/Message"));
            // A refused search writes no CVRInfo element at all, unlike the no-hit case above,
            // which writes one with zero counts.
            Assert.Null(search.SelectSingleNode("/TSRoot/CVRInfo"));
        }
    }
}
