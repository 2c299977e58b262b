/*
 * Holds one fetched unit, legal or production, and renders it as the XML block the manager places
 * inside CVRInfo. The constructor sets every text field to an empty string and creates an empty
 * production-unit list, so rendering and counting work even when a client fills only some fields.
 * typeOfId picks the layout: LU blocks carry the legal name and the production-unit numbers, and
 * PU blocks carry both the CVR number and the production-unit number. GetPUCount feeds the
 * manager's running production-unit total.
 */
using System.Collections.Generic;
using System.Security;

namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til håndtering af gettede informationer
    /// </summary>
    public class CVR30OutputUnitData
    {
        /// <summary>
        /// Not set by the constructor. It must be LegalUnit or ProductionUnit before ConvertToXML
        /// is called, or the unit renders as a plain error text.
        /// </summary>
        public CVR30TypeOfIdType typeOfId;

        public string legalUnitIdentifier;
        public string legalUnitName;

        public string productionUnitIdentifier;
        public string productionUnitName;

        public string streetName;
        public string streetBuildingIdentifier;
        public string streetBuildingIdentifierTo;
        public string floorIdentifier;
        public string suiteIdentifier;
        public string postCodeIdentifier;
        public string districtName;
        public string postOfficeBoxIdentifier;
        public string telephone;

        /// <summary>
        /// Its length is what GetPUCount returns and what the manager adds into PUCountTotal.
        /// </summary>
        public List<string> productionUnitIdentifierList;

        /// <summary>
        /// Initialisering af felter
        /// </summary>
        public CVR30OutputUnitData()
        {
            this.legalUnitIdentifier = string.Empty;
            this.legalUnitName = string.Empty;

            this.productionUnitIdentifier = string.Empty;
            this.productionUnitName = string.Empty;

            this.streetName = string.Empty;
            this.streetBuildingIdentifier = string.Empty;
            this.streetBuildingIdentifierTo = string.Empty;
            this.floorIdentifier = string.Empty;
            this.suiteIdentifier = string.Empty;
            this.postCodeIdentifier = string.Empty;
            this.districtName = string.Empty;
            this.postOfficeBoxIdentifier = string.Empty;
            this.telephone = string.Empty;
            
            this.productionUnitIdentifierList = new List<string>();
        }

        /// <summary>
        /// Konvertering til XML-format
        /// </summary>
        /// <returns>XML-response</returns>
        public string ConvertToXML()
        {
            // Field values are escaped here, so the manager can put the unit XML into the response
            // as it is.
            string returnValue = string.Empty;

            if (typeOfId == CVR30TypeOfIdType.LegalUnit)
            {
                // An LU block writes the list length as PUCount before the numbers themselves. For
                // example, a list of two numbers gives <PUCount>2</PUCount> followed by two
                // ProductionUnitNumber elements.
                returnValue = "<LU>"
                    + "<CVRnumber>" + SecurityElement.Escape(legalUnitIdentifier) + "</CVRnumber>"
                    + "<LegalUnitName>" + SecurityElement.Escape(legalUnitName) + "</LegalUnitName>"
                    + "<RoadName>" + SecurityElement.Escape(streetName) + "</RoadName>"
                    + "<HouseNumberFrom>" + SecurityElement.Escape(streetBuildingIdentifier) + "</HouseNumberFrom>"
                    + "<HouseNumberTo>" + SecurityElement.Escape(streetBuildingIdentifierTo) + "</HouseNumberTo>"
                    + "<DoorNumber>" + SecurityElement.Escape(suiteIdentifier) + "</DoorNumber>"
                    + "<Floor>" + SecurityElement.Escape(floorIdentifier) + "</Floor>"
                    + "<PostalCode>" + SecurityElement.Escape(postCodeIdentifier) + "</PostalCode>"
                    + "<PostalDistrict>" + SecurityElement.Escape(districtName) + "</PostalDistrict>"
                    + "<POBox>" + SecurityElement.Escape(postOfficeBoxIdentifier) + "</POBox>"
                    + "<Telephone>" + SecurityElement.Escape(telephone) + "</Telephone>"
                    + "<PUInfo>" + "<PUCount>" + productionUnitIdentifierList.Count.ToString() + "</PUCount>";

                foreach (string productionUnitIdentifier in productionUnitIdentifierList)
                {
                    returnValue = returnValue
                    + "<ProductionUnitNumber>" + SecurityElement.Escape(productionUnitIdentifier) + "</ProductionUnitNumber>";
                }

                returnValue = returnValue + "</PUInfo>" + "</LU>";
            }
            else if (typeOfId == CVR30TypeOfIdType.ProductionUnit)
            {
                // A PU block has no POBox element and no production-unit list, but it repeats the
                // owning CVR number.
                returnValue = "<PU>"
                    + "<CVRnumber>" + SecurityElement.Escape(legalUnitIdentifier) + "</CVRnumber>"
                    + "<ProductionUnitNumber>" + SecurityElement.Escape(productionUnitIdentifier) + "</ProductionUnitNumber>"
                    + "<ProductionUnitName>" + SecurityElement.Escape(productionUnitName) + "</ProductionUnitName>"
                    + "<RoadName>" + SecurityElement.Escape(streetName) + "</RoadName>"
                    + "<HouseNumberFrom>" + SecurityElement.Escape(streetBuildingIdentifier) + "</HouseNumberFrom>"
                    + "<HouseNumberTo>" + SecurityElement.Escape(streetBuildingIdentifierTo) + "</HouseNumberTo>"
                    + "<DoorNumber>" + SecurityElement.Escape(suiteIdentifier) + "</DoorNumber>"
                    + "<Floor>" + SecurityElement.Escape(floorIdentifier) + "</Floor>"
                    + "<PostalCode>" + SecurityElement.Escape(postCodeIdentifier) + "</PostalCode>"
                    + "<PostalDistrict>" + SecurityElement.Escape(districtName) + "</PostalDistrict>"
                    + "<Telephone>" + SecurityElement.Escape(telephone) + "</Telephone>"
                    + "</PU>";
            }
            else
            {
                // This is plain text, not an element, so in the manager it would sit directly
                // inside CVRInfo.
                returnValue = "Ugyldig TypeOfId";
            }

            return returnValue;
        }

        /// <summary>
        /// Returnering af antal produktionsenheder
        /// </summary>
        public int GetPUCount
        {
            // The constructor creates the list, so a unit with no production units added gives
            // zero here.
            get { return this.productionUnitIdentifierList.Count; }
        }
    }
}
