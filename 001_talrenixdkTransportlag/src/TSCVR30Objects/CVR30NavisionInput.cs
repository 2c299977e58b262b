/*
 * Holds one inbound lookup request as raw text fields and turns it into the typed values the
 * manager branches on. The two raw codes are upper-cased and mapped to enum values, and typeOfUnit
 * is then derived from the request type. Each request type has its own check of required fields.
 * Validators come in pairs: a bool method that tests, and an Exception method that throws a
 * message listing the valid codes or the required field names, built from the private constants.
 * The request-type mapping must run before the base-data, unit-type and per-mode checks, because
 * all of them read typeOfNavisionRequest. ConvertToXML echoes the raw fields back into the reply.
 */
using System;
using System.Security;

namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til håndtering af Nav-input
    /// </summary>
    public class CVR30NavisionInput
    {
        //CVR/PNR
        private const string NSTypeOfId_cvr = "CVR";
        /// <summary>
        /// These codes are compared against the upper-cased input, so "pnr" or "Pnr" also match.
        /// The codes must stay upper case, or no input could ever match them.
        /// </summary>
        private const string NSTypeOfId_pnr = "PNR";

        //NUMBER, NAME, ADDRESS, NAMEADDRESS, TELEPHONE
        private const string NSTypeOfRequest_NUMBER = "NUMBER";
        private const string NSTypeOfRequest_NAME = "NAME";
        private const string NSTypeOfRequest_ADDRESS = "ADDRESS";
        private const string NSTypeOfRequest_NAMEADDRESS = "NAMEADDRESS";
        private const string NSTypeOfRequest_TELEPHONE = "TELEPHONE";

        //Keys
        private const string NSField_Number = "Number";
        /// <summary>
        /// Field names used here to build the field lists in error messages. Number, Name,
        /// RoadName, HouseNumber and PostalCode are also the element names ConvertToXML writes for
        /// the same values.
        /// </summary>
        private const string NSField_Name = "Name";
        private const string NSField_RoadName = "RoadName";
        private const string NSField_HouseNumber = "HouseNumber";
        private const string NSField_PostalCode = "PostalCode";
        private const string NSField_UserId = "UserId";
        private const string NSField_Password = "Password";
        
        /// <summary>
        /// Copied into every client request the manager builds. ValidateBaseData requires both to
        /// be non-empty.
        /// </summary>
        public string userId;
        public string password;

        /// <summary>
        /// Raw codes as received. They are echoed back unchanged, while the typed fields below are
        /// derived from them.
        /// </summary>
        public string NSTypeOfId;
        public string NSTypeOfRequest;

        /// <summary>
        /// Set by ValidateNSTypeOfIdValue, ValidateNSTypeOfRequestValue and SetTypeOfUnitValue
        /// respectively; each holds its default until that method runs.
        /// </summary>
        public CVR30TypeOfIdType typeOfId;
        public CVR30TypeOfUnitType typeOfUnit;
        public CVR30TypeOfNavisionRequestType typeOfNavisionRequest;

        /// <summary>
        /// Holds the CVR or PNR number for NUMBER requests and the phone number for TELEPHONE
        /// requests.
        /// </summary>
        public string unitIdentifier;
        /// <summary>
        /// Not checked or echoed by this class; the manager sets it and copies it into each Get
        /// request.
        /// </summary>
        public string level;

        public string searchName;
        public string streetName;
        public string streetBuildingIdentifier;
        public string postCodeIdentifier;

        public CVR30NavisionInput()
        {
        }

        /// <summary>
        /// Validering af informationstype for request
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateNSTypeOfIdValue()
        {
            bool returnvalue = true;

            // A null NSTypeOfId makes ToUpper throw a NullReferenceException instead of returning
            // false. In the manager this still ends as an ERROR reply.
            if (NSTypeOfId.ToUpper() == NSTypeOfId_cvr)
            {
                typeOfId = CVR30TypeOfIdType.LegalUnit;
            }
            else if (NSTypeOfId.ToUpper() == NSTypeOfId_pnr)
            {
                typeOfId = CVR30TypeOfIdType.ProductionUnit;
            }
            else
            {
                // Unknown codes still overwrite typeOfId, so a failed check leaves NotDefined
                // rather than an earlier value.
                typeOfId = CVR30TypeOfIdType.NotDefined;
                returnvalue = false;
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for mulige informationstyper for request
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidNSTypeOfIdValues
        {
            // This text is what callers see when their code is rejected, so it must list the same
            // codes as the constants above.
            get { return "CVR, PNR"; }
        }

        /// <summary>
        /// Exception ved forkert informationstype
        /// </summary>
        public void ValidateNSTypeOfIdValueException()
        {
            if (!ValidateNSTypeOfIdValue())
            {
                throw new Exception(string.Format("TypeOfId er ugyldig. Gyldige værdier er {0}", ValidNSTypeOfIdValues));
            }
        }

        /// <summary>
        /// Validering af type af request
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateNSTypeOfRequestValue()
        {
            bool returnvalue = true;

            // Null input behaves as in the id check. The five codes map one to one onto the enum;
            // anything else sets NOTDEFINED and returns false.
            if (NSTypeOfRequest.ToUpper() == NSTypeOfRequest_NUMBER)
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.NUMBER;
            }
            else if (NSTypeOfRequest.ToUpper() == NSTypeOfRequest_NAME)
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.NAME;
            }
            else if (NSTypeOfRequest.ToUpper() == NSTypeOfRequest_ADDRESS)
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.ADDRESS;
            }
            else if (NSTypeOfRequest.ToUpper() == NSTypeOfRequest_NAMEADDRESS)
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.NAMEADDRESS;
            }
            else if (NSTypeOfRequest.ToUpper() == NSTypeOfRequest_TELEPHONE)
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.TELEPHONE;
            }
            else
            {
                typeOfNavisionRequest = CVR30TypeOfNavisionRequestType.NOTDEFINED;
                returnvalue = false;
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for mulige request-typer
        /// </summary>
        /// <returns>Typeinformation foreligger</returns>
        public string ValidNSTypeOfRequestValues
        {
            get { return "NUMBER, NAME, ADDRESS, NAMEADDRESS, TELEPHONE"; }
        }

        /// <summary>
        /// Exception ved forkert værdi for request-type
        /// </summary>
        public void ValidNSTypeOfRequestValuesException()
        {
            if (!ValidateNSTypeOfRequestValue())
            {
                throw new Exception(string.Format("TypeOfRequest er ugyldig. Gyldige værdier er {0}", ValidNSTypeOfRequestValues));
            }
        }

        /// <summary>
        /// Validering af unit-typer
        /// </summary>
        public void SetTypeOfUnitValue()
        {
            // NUMBER means a direct lookup and the other four codes mean searches. NOTDEFINED,
            // left by a failed request check, gives NotDefined, which matches neither of the
            // manager's branches.
            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NUMBER)
            {
                typeOfUnit = CVR30TypeOfUnitType.UnitGet;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAME
                || typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.ADDRESS
                || typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAMEADDRESS
                || typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.TELEPHONE)
            {
                typeOfUnit = CVR30TypeOfUnitType.UnitSearch;
            }
            else
            {
                typeOfUnit = CVR30TypeOfUnitType.NotDefined;
            }
        }

        /// <summary>
        /// Validering af login- og request-parametre
        /// </summary>
        /// <returns>Base-data initeret</returns>
        public bool ValidateBaseData()
        {
            bool returnvalue = true;

            // Only NOTDEFINED short-circuits; otherwise both credentials are checked, and either
            // one being null or empty fails.
            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else
            {
                if (string.IsNullOrEmpty(userId))
                {
                    returnvalue = false;
                }

                if (string.IsNullOrEmpty(password))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige felter til login og request-parameter
        /// </summary>
        /// <returns>Base-information foreligger</returns>
        public string ValidBaseDataNSFields
        {
            // Names both fields whichever one is missing, because ValidateBaseData does not report
            // which check failed.
            get { return NSField_UserId + ", " + NSField_Password; }
        }

        /// <summary>
        /// Exception i base-infoen
        /// </summary>
        public void ValidateBaseDataException()
        {
            if (!ValidateBaseData())
            {
                throw new Exception(string.Format("UserID/Password mangler værdier. Gyldige felter er {0}", ValidBaseDataNSFields));
            }
        }

        /// <summary>
        /// Validering af informationer ved request-type 'NUMBER'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateNumberRequestMode()
        {
            bool returnvalue = true;

            // NOTDEFINED fails outright, and any other defined type passes without checks, so the
            // number is only required when the request really is NUMBER. The NAME, ADDRESS,
            // NAMEADDRESS and TELEPHONE checks below work the same way for their own fields.
            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NUMBER)
            {
                if (string.IsNullOrEmpty(unitIdentifier))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige informationstyper til request-type 'NUMBER'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidNumberRequestNSFields
        {
            get { return NSField_Number; }
        }

        /// <summary>
        /// Exception ifm. request-type 'NUMBER'
        /// </summary>
        public void ValidateNumberRequestModeException()
        {
            if (!ValidateNumberRequestMode())
            {
                throw new Exception(string.Format("TypeOfRequest '{0}' mangler værdier. Gyldige felter er {1}", NSTypeOfRequest_NUMBER, ValidNumberRequestNSFields));
            }
        }

        /// <summary>
        /// Validering af informationer ved request-type'NAME'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateNameRequestMode()
        {
            bool returnvalue = true;

            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAME)
            {
                if (string.IsNullOrEmpty(searchName))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige informationstyper til request-type 'NAME'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidNameRequestNSFields
        {
            get { return NSField_Name; }
        }

        /// <summary>
        /// Exception ifm. request-type 'NAME'
        /// </summary>
        public void ValidateNameRequestModeException()
        {
            if (!ValidateNameRequestMode())
            {
                throw new Exception(string.Format("TypeOfRequest '{0}' mangler værdier. Gyldige felter er {1}", NSTypeOfRequest_NAME, ValidNameRequestNSFields));
            }
        }

        /// <summary>
        /// Validering af parametre til request-type 'ADDRESS'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateAddressRequestMode()
        {
            bool returnvalue = true;

            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.ADDRESS)
            {
                // All three address parts are required; for example, a road and a postal code
                // without a house number fails.
                if (string.IsNullOrEmpty(streetName))
                {
                    returnvalue = false;
                }

                if (string.IsNullOrEmpty(streetBuildingIdentifier))
                {
                    returnvalue = false;
                }

                if (string.IsNullOrEmpty(postCodeIdentifier))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige felter til request-type 'ADDRESS'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidAddressNSFields
        {
            get { return NSField_RoadName + ", " + NSField_HouseNumber + ", " + NSField_PostalCode; }
        }

        /// <summary>
        /// Exception ifm. request-type 'ADDRESS'
        /// </summary>
        public void ValidateAddressRequestModeException()
        {
            if (!ValidateAddressRequestMode())
            {
                throw new Exception(string.Format("TypeOfRequest '{0}' mangler værdier. Gyldige felter er {1}", NSTypeOfRequest_ADDRESS, ValidAddressNSFields));
            }
        }

        /// <summary>
        /// Validering af parametre til request-type 'NAMEADDRESS'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateNameAddressRequestMode()
        {
            bool returnvalue = true;

            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAMEADDRESS)
            {
                // Unlike ADDRESS, this check does not require the house number.
                if (string.IsNullOrEmpty(searchName))
                {
                    returnvalue = false;
                }

                if (string.IsNullOrEmpty(streetName))
                {
                    returnvalue = false;
                }

                if (string.IsNullOrEmpty(postCodeIdentifier))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige felter til request-type 'NAMEADDRESS'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidNameAddressNSFields
        {
            get { return NSField_Name + ", " + NSField_RoadName + ", " + NSField_PostalCode; }
        }

        /// <summary>
        /// Exception ifm. request-type 'NAMEADDRESS'
        /// </summary>
        public void ValidateNameAddressRequestModeException()
        {
            if (!ValidateNameAddressRequestMode())
            {
                throw new Exception(string.Format("TypeOfRequest '{0}' mangler værdier. Gyldige felter er {1}", NSTypeOfRequest_NAMEADDRESS, ValidNameAddressNSFields));
            }
        }

        /// <summary>
        /// Validering af input ved request-type 'TELEPHONE'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool ValidateTelephoneRequestMode()
        {
            bool returnvalue = true;

            if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NOTDEFINED)
            {
                returnvalue = false;
            }
            else if (typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.TELEPHONE)
            {
                // The phone number is read from unitIdentifier, so the error message names the
                // Number field.
                if (string.IsNullOrEmpty(unitIdentifier))
                {
                    returnvalue = false;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Tekst for gyldige felter til request-type 'TELEPHONE'
        /// </summary>
        /// <returns>Information foreligger</returns>
        public string ValidTelephoneNSFields
        {
            get { return NSField_Number; }
        }

        /// <summary>
        /// Exception ifm. request-type 'TELEPHONE'
        /// </summary>
        public void ValidateTelephoneRequestModeException()
        {
            if (!ValidateTelephoneRequestMode())
            {
                throw new Exception(string.Format("TypeOfRequest '{0}' mangler værdier. Gyldige felter er {1}", NSTypeOfRequest_TELEPHONE, ValidTelephoneNSFields));
            }
        }

        /// <summary>
        /// Konvertering af udgangspunktet til XML-format
        /// </summary>
        /// <returns>XML-response</returns>
        public string ConvertToXML()
        {
            // Echoes the raw input in a fixed element order, with each value escaped for XML.
            // SecurityElement.Escape returns null for a null field, and concatenation turns that
            // into an empty element. Credentials and level are not written.
            string returnValue = string.Empty;

            returnValue = returnValue
                    + "<TypeOfId>" + SecurityElement.Escape(NSTypeOfId) + "</TypeOfId>"
                    + "<TypeOfRequest>" + SecurityElement.Escape(NSTypeOfRequest) + "</TypeOfRequest>"
                    + "<Number>" + SecurityElement.Escape(unitIdentifier) + "</Number>"
                    + "<Name>" + SecurityElement.Escape(searchName) + "</Name>"
                    + "<RoadName>" + SecurityElement.Escape(streetName) + "</RoadName>"
                    + "<HouseNumber>" + SecurityElement.Escape(streetBuildingIdentifier) + "</HouseNumber>"
                    + "<PostalCode>" + SecurityElement.Escape(postCodeIdentifier) + "</PostalCode>";

            return returnValue;
        }
    }
}
