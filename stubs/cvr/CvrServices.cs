// Stand-in for the CVR web services for local runs and tests: answers the four operations
// from the units data file (units.xml) through the service contracts of part 001.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using talrenix.dk.Transportlag.TSCVRLUG30;
using talrenix.dk.Transportlag.TSCVRLUS30;
using talrenix.dk.Transportlag.TSCVRPUG30;
using talrenix.dk.Transportlag.TSCVRPUS30;

namespace CvrStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CvrServices : LegalUnitSearchPortType, LegalUnitGetPortType, ProductionUnitSearchPortType, ProductionUnitGetPortType
    {
        private readonly XElement data;

        public CvrServices(string dataFile)
        {
            data = XElement.Load(dataFile);
        }

        public searchLegalUnitResponse searchLegalUnit(searchLegalUnitRequest request)
        {
            SearchLegalUnitRequestType r = request.SearchLegalUnitRequest1;
            CheckLogin(r == null ? null : r.UserId, r == null ? null : r.Password);
            SearchLegalUnitResponseType response = new SearchLegalUnitResponseType();
            response.LegalUnitIdentifierCollection = Search("legalUnit", "cvr", r.SearchName, r.SearchAddress, r.SearchContactInformation);
            return new searchLegalUnitResponse(response);
        }

        public searchProductionUnitResponse searchProductionUnit(searchProductionUnitRequest request)
        {
            SearchProductionUnitRequestType r = request.SearchProductionUnitRequest1;
            CheckLogin(r == null ? null : r.UserId, r == null ? null : r.Password);
            SearchProductionUnitResponseType response = new SearchProductionUnitResponseType();
            response.ProductionUnitIdentifierCollection = Search("productionUnit", "pnr", r.SearchName, r.SearchAddress, r.SearchContactInformation);
            return new searchProductionUnitResponse { SearchProductionUnitResponse1 = response };
        }

        public getLegalUnitResponse getLegalUnit(getLegalUnitRequest request)
        {
            GetLegalUnitRequestType r = request.GetLegalUnitRequest1;
            CheckLogin(r == null ? null : r.UserId, r == null ? null : r.Password);
            GetLegalUnitResponseType response = new GetLegalUnitResponseType();
            XElement unit = Find("legalUnit", "cvr", r.LegalUnitIdentifier);
            if (unit != null)
            {
                response.LegalUnit = new LegalUnitType
                {
                    LegalUnitIdentifier = Attr(unit, "cvr"),
                    LegalUnitName = new LegalUnitNameType { name = Attr(unit, "name") },
                    AddressLocation = Address(unit),
                    ContactInformation = Contact(unit),
                    ProductionUnitIdentifierCollection = unit.Elements("productionUnit").Select(p => Attr(p, "pnr")).ToArray()
                };
            }
            return new getLegalUnitResponse { GetLegalUnitResponse1 = response };
        }

        public getProductionUnitResponse getProductionUnit(getProductionUnitRequest request)
        {
            GetProductionUnitRequestType r = request.GetProductionUnitRequest1;
            CheckLogin(r == null ? null : r.UserId, r == null ? null : r.Password);
            GetProductionUnitResponseType response = new GetProductionUnitResponseType();
            XElement unit = Find("productionUnit", "pnr", r.ProductionUnitIdentifier);
            if (unit != null)
            {
                response.ProductionUnit = new ProductionUnitType
                {
                    ProductionUnitIdentifier = Attr(unit, "pnr"),
                    ProductionUnitName = new ProductionUnitNameType { name = Attr(unit, "name") },
                    LegalUnitAffiliation = new LegalUnitAffiliationType { LegalUnitIdentifier = Attr(unit.Parent, "cvr") },
                    AddressLocation = Address(unit),
                    ContactInformation = Contact(unit)
                };
            }
            return new getProductionUnitResponse { GetProductionUnitResponse1 = response };
        }

        // Any user/password pair from the data file is accepted; anything else gets a SOAP fault.
        private void CheckLogin(string userId, string password)
        {
            if (!data.Elements("user").Any(u => Attr(u, "id") == userId && Attr(u, "password") == password))
            {
                throw new FaultException(new FaultReason("Login refused"), new FaultCode("LoginRefused"));
            }
        }

        private XElement Find(string kind, string idName, string id)
        {
            string wanted = (id ?? string.Empty).Trim();
            return data.Descendants(kind).FirstOrDefault(u => Attr(u, idName) == wanted);
        }

        // Returns the numbers of the units matching every criterion given, or null for no hit.
        private string[] Search(string kind, string idName, string name, SearchAddressType address, SearchContactInformationType contact)
        {
            List<string> hits = new List<string>();
            foreach (XElement unit in data.Descendants(kind))
            {
                List<bool> tests = new List<bool>();
                if (!string.IsNullOrEmpty(name))
                {
                    tests.Add(Attr(unit, "name").IndexOf(name.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
                }
                if (address != null)
                {
                    AddTest(tests, address.StreetName, Attr(unit, "street"));
                    AddTest(tests, address.StreetBuildingIdentifier, Attr(unit, "number"));
                    AddTest(tests, address.PostCodeIdentifier, Attr(unit, "postCode"));
                }
                if (contact != null && !string.IsNullOrEmpty(contact.term))
                {
                    tests.Add(contact.term.Replace(" ", "") == Attr(unit, "phone"));
                }
                if (tests.Count > 0 && tests.All(t => t))
                {
                    hits.Add(Attr(unit, idName));
                }
            }
            return hits.Count > 0 ? hits.ToArray() : null;
        }

        private static void AddTest(List<bool> tests, string given, string value)
        {
            if (!string.IsNullOrEmpty(given))
            {
                tests.Add(string.Equals(given.Trim(), value, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static AddressLocationType Address(XElement unit)
        {
            AddressPostalExtendedType address = new AddressPostalExtendedType
            {
                StreetName = Attr(unit, "street"),
                StreetBuildingIdentifier = Attr(unit, "number"),
                FloorIdentifier = Attr(unit, "floor"),
                SuiteIdentifier = Attr(unit, "door"),
                PostCodeIdentifier = Attr(unit, "postCode"),
                DistrictName = Attr(unit, "district"),
                PostOfficeBoxIdentifier = Attr(unit, "poBox")
            };
            return new AddressLocationType { AddressPostalExtended = address };
        }

        private static ContactInformationType Contact(XElement unit)
        {
            return new ContactInformationType { Telephone = new TelephoneType { TelephoneNumberIdentifier = Attr(unit, "phone") } };
        }

        // Attribute value, or null when missing (null elements are left out of the reply).
        private static string Attr(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }
    }
}
