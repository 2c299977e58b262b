/*
 * Turns one lookup request into a single XML reply that holds a status, the echoed input and the
 * units found. GetCVR30Response validates and classifies the input, then either fetches one unit
 * directly or runs a name, address or telephone search and fetches each hit in turn.
 * GetUnitResponse does each fetch, appends to the shared trace text and adds to two running
 * counters passed by reference. ConvertCountsToXML turns those counters into a count header placed
 * before the unit XML. Any exception thrown inside the try, from validation or from a failed
 * client result, becomes an ERROR reply that carries the message and the trace instead of unit
 * data.
 */
using System;
using System.Security;
using talrenix.dk.Transportlag.TSCVR30WSClients;
using talrenix.dk.Transportlag.TSCVR30Objects;

namespace talrenix.dk.Transportlag.TSCVR30Manager
{
    /// <summary>
    /// Forretningslag til CVR-søgning
    /// </summary>
    public class CVR30SearchManager
    {
        /// <summary>
        /// Konstruktør
        /// </summary>
        public CVR30SearchManager()
        {
        }

        /// <summary>
        /// Hovedmetode
        /// </summary>
        /// <param name="navisionInput">Indgangsparameter</param>
        /// <param name="traceText">Sporbarhedsreferencer</param>
        /// <returns>Svartekst</returns>
        public string GetCVR30Response(CVR30NavisionInput navisionInput, ref string traceText)
        {
            string returnValue = string.Empty;
            // Start time for the Time element, used by both the OK reply and the ERROR reply.
            DateTime processStart = DateTime.Now;

            try
            {
                traceText = traceText + "/Valider Inputparameters ";
                // The order matters: this call sets typeOfId and the next sets
                // typeOfNavisionRequest, which SetTypeOfUnitValue and ValidateBaseData then read.
                // Calling those two earlier would make them see values not yet set from this
                // input.
                navisionInput.ValidateNSTypeOfIdValueException();
                navisionInput.ValidNSTypeOfRequestValuesException();
                navisionInput.SetTypeOfUnitValue();
                navisionInput.ValidateBaseDataException();
                
                string xml = string.Empty;
                // Running totals that GetUnitResponse increments by reference across every fetch.
                // luCount counts fetched units of whichever id type was requested, not only legal
                // units.
                int puCountTotal = 0;
                int luCount = 0;

                // Set before branching so that every Get request built below carries the same
                // level.
                navisionInput.level = "3";

                // UnitGet comes only from a NUMBER request, so one identifier is fetched directly
                // with no search step.
                if (navisionInput.typeOfUnit == CVR30TypeOfUnitType.UnitGet)
                {
                    navisionInput.ValidateNumberRequestModeException();

                    traceText = traceText + "/UnitGet request ";

                    CVR30WSClientInputGet clientinputGet = new CVR30WSClientInputGet();
                    clientinputGet.unitIdentifier = navisionInput.unitIdentifier;
                    clientinputGet.level = navisionInput.level;
                    clientinputGet.userId = navisionInput.userId;
                    clientinputGet.password = navisionInput.password;
                    clientinputGet.typeOfId = navisionInput.typeOfId;

                    // A single fetch, so afterwards luCount is 0 or 1.
                    xml = GetUnitResponse(clientinputGet, ref traceText, ref puCountTotal, ref luCount);

                    // A zero count means the fetch returned no unit and GetUnitResponse returned
                    // an empty string, so only the header is sent. For example, an unknown CVR
                    // number gives <LUCount>0</LUCount><PUCountTotal>0</PUCountTotal>.
                    if (luCount > 0)
                    {
                        xml = ConvertCountsToXML(navisionInput.typeOfId, luCount, puCountTotal) + xml;
                    }
                    else
                    {
                        xml = ConvertCountsToXML(navisionInput.typeOfId, luCount, puCountTotal);
                    }
                }
                else if (navisionInput.typeOfUnit == CVR30TypeOfUnitType.UnitSearch)
                {
                    traceText = traceText + "/UnitSearch request ";
                    CVR30WSClientInputSearch clientInputSearch = new CVR30WSClientInputSearch();
                    clientInputSearch.userId = navisionInput.userId;
                    clientInputSearch.password = navisionInput.password;
                    clientInputSearch.typeOfId = navisionInput.typeOfId;

                    // Each request type copies only the fields its validator checks. NAMEADDRESS
                    // checks and forwards name, road and postal code, but not the house number.
                    if (navisionInput.typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAME)
                    {
                        navisionInput.ValidateNameRequestModeException();
                        clientInputSearch.searchName = navisionInput.searchName;
                    }
                    else if (navisionInput.typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.ADDRESS)
                    {
                        navisionInput.ValidateAddressRequestModeException();
                        clientInputSearch.streetName = navisionInput.streetName;
                        clientInputSearch.streetBuildingIdentifier = navisionInput.streetBuildingIdentifier;
                        clientInputSearch.postCodeIdentifier = navisionInput.postCodeIdentifier;
                    }
                    else if (navisionInput.typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.NAMEADDRESS)
                    {
                        navisionInput.ValidateNameAddressRequestModeException();
                        clientInputSearch.searchName = navisionInput.searchName;
                        clientInputSearch.streetName = navisionInput.streetName;
                        clientInputSearch.postCodeIdentifier = navisionInput.postCodeIdentifier;
                    }
                    else if (navisionInput.typeOfNavisionRequest == CVR30TypeOfNavisionRequestType.TELEPHONE)
                    {
                        navisionInput.ValidateTelephoneRequestModeException();
                        // TELEPHONE reads the phone number from unitIdentifier, the same field a
                        // NUMBER request uses.
                        clientInputSearch.telephone = navisionInput.unitIdentifier;
                    }
                    else
                    {
                        throw new Exception(string.Format("TypeOfRequest er ugyldig. Gyldige værdier er {0}", navisionInput.ValidNSTypeOfRequestValues));
                    }

                    CVR30WSClientOutputCollection searchResult = null;

                    // The first validation step limits typeOfId to LegalUnit or ProductionUnit, so
                    // one of these two search clients runs.
                    if (navisionInput.typeOfId == CVR30TypeOfIdType.LegalUnit)
                    {
                        traceText = traceText + "/LegalUnitSearch soegning ";
                        searchResult = new CVR30LegalUnitSearchClient().GetLUSresponse(clientInputSearch);
                    }
                    else if (navisionInput.typeOfId == CVR30TypeOfIdType.ProductionUnit)
                    {
                        traceText = traceText + "/ProductionUnitSearch soegning ";
                        searchResult = new CVR30ProductionUnitSearchClient().GetPUSresponse(clientInputSearch);
                    }

                    // The client trace is appended before the status check, so a failed search
                    // still shows its trace in the ERROR reply.
                    traceText = traceText + searchResult.traceText;

                    // A false returnState turns the client's class, method and message into an
                    // exception, which the catch below turns into the ERROR reply.
                    if (!searchResult.returnState)
                    {
                        throw new Exception(string.Format("Fejl ifm. SEARCH-søgning: {0} {1} {2}", searchResult.className, searchResult.methodeName, searchResult.messageText));
                    }

                    // A null identifier list yields only a zero count header. An empty list
                    // reaches the same result, because the loop adds nothing.
                    if (searchResult.unitIdentifierCollection != null)
                    {
                        // Hits are fetched one at a time with a fresh Get request, and their XML
                        // is appended in hit order. A failed fetch aborts the whole reply and
                        // discards units already fetched.
                        foreach (string unitIdentifier in searchResult.unitIdentifierCollection)
                        {
                            CVR30WSClientInputGet clientinputGet = new CVR30WSClientInputGet();
                            clientinputGet.unitIdentifier = unitIdentifier;
                            clientinputGet.level = navisionInput.level;
                            clientinputGet.userId = navisionInput.userId;
                            clientinputGet.password = navisionInput.password;
                            clientinputGet.typeOfId = navisionInput.typeOfId;

                            xml = xml + GetUnitResponse(clientinputGet, ref traceText, ref puCountTotal, ref luCount);
                        }

                        // The count header goes in front of all unit XML. For example, two CVR
                        // hits with 3 and 1 production units give
                        // <LUCount>2</LUCount><PUCountTotal>4</PUCountTotal> followed by both LU
                        // blocks.
                        xml = ConvertCountsToXML(navisionInput.typeOfId, luCount, puCountTotal) + xml;
                    }
                    else
                    {
                        xml = ConvertCountsToXML(navisionInput.typeOfId, luCount, puCountTotal);
                    }
                }

                TimeSpan processTime = DateTime.Now - processStart;
                traceText = traceText + "/LoadXml";
                // The unit XML and the echoed input are escaped inside their ConvertToXML. Time
                // holds only the Seconds component of the elapsed span.
                returnValue = "<TSRoot><Status>OK</Status><Time>" + processTime.Seconds + "</Time><Message></Message>" + navisionInput.ConvertToXML() + "<CVRInfo>" + xml + "</CVRInfo></TSRoot>";
            }
            catch (Exception e)
            {
                TimeSpan processTime = DateTime.Now - processStart;
                int messageLen = e.Message.Length;

                // The message is cut to its first 1024 characters before escaping; a
                // 1500-character message keeps characters 0 to 1023.
                if (messageLen > 1024)
                {
                    messageLen = 1024;
                }

                string message = e.Message.Substring(0, messageLen);

                // Unlike the OK reply, this one has no CVRInfo element; the escaped trace follows
                // the echoed input as bare text inside TSRoot. Because validation failures also
                // land here, ConvertToXML echoes whatever raw input arrived.
                returnValue = "<TSRoot><Status>ERROR</Status><Time>" + processTime.Seconds + "</Time><Message>" + SecurityElement.Escape(message) + "</Message>" + navisionInput.ConvertToXML() + SecurityElement.Escape(traceText) + "</TSRoot>";
            }

            return returnValue;
        }

        /// <summary>
        /// Metode til hentning af information om produktionsenhed (GET)
        /// </summary>
        /// <param name="inputGet">Parammetervariabel</param>
        /// <param name="traceText">Sporbarhedsreferencer</param>
        /// <param name="puCountTotal">Antal produktionsenheder</param>
        /// <param name="luCount">Antal juridiske enheder</param>
        /// <returns>XML-response</returns>
        protected string GetUnitResponse(CVR30WSClientInputGet inputGet, ref string traceText, ref int puCountTotal, ref int luCount)
        {
            CVR30WSClientOutputUnit searchUnitResponse = null;
            string returnValue = string.Empty;

            // The Get client is chosen from the id type copied out of the request input.
            if (inputGet.typeOfId == CVR30TypeOfIdType.LegalUnit)
            {
                traceText = traceText + "/LegalUnitGet soegning ";
                searchUnitResponse = new CVR30LegalUnitGetClient().GetLUGresponse(inputGet);

            }
            else if (inputGet.typeOfId == CVR30TypeOfIdType.ProductionUnit)
            {
                traceText = traceText + "/ProductionUnitGet soegning ";
                searchUnitResponse = new CVR30ProductionUnitGetClient().GetPUGresponse(inputGet);
            }

            // Added before the status check, so a failed fetch still leaves its trace for the
            // ERROR reply.
            traceText = traceText + searchUnitResponse.traceText;

            if (!searchUnitResponse.returnState)
            {
                throw new Exception(string.Format("Fejl ifm. CVR/PNR GET-søgning: {0} {1} {2}", searchUnitResponse.className, searchUnitResponse.methodeName, searchUnitResponse.messageText));
            }

            // A successful call with no searchResult counts nothing and returns an empty string.
            // Otherwise it counts one unit and adds the length of that unit's production-unit list
            // to the total.
            if (searchUnitResponse.searchResult != null)
            {
                luCount	= luCount + 1;
                puCountTotal = puCountTotal + searchUnitResponse.searchResult.GetPUCount;
                returnValue = searchUnitResponse.searchResult.ConvertToXML();
            }

            return returnValue;
        }

        /// <summary>
        /// Metode til konvertering af antal informationsposter til XML-format
        /// </summary>
        /// <param name="typeOfId">Informationstype</param>
        /// <param name="luCount">Antal juridiske enheder</param>
        /// <param name="puCountTotal">Antal produktionsenheder</param>
        /// <returns>XML-response</returns>
        protected string ConvertCountsToXML(CVR30TypeOfIdType typeOfId, int luCount, int puCountTotal)
        {
            string returnValue = string.Empty;

            // Any id type other than the two handled here gives an empty string.
            if (typeOfId == CVR30TypeOfIdType.LegalUnit)
            {
                returnValue = "<LUCount>" + luCount.ToString() + "</LUCount><PUCountTotal>" + puCountTotal.ToString() + "</PUCountTotal>";
            }
            else if (typeOfId == CVR30TypeOfIdType.ProductionUnit)
            {
                // Here luCount counts the fetched PNR units, so it is written under PUCount; for
                // example, 5 hits give <PUCount>5</PUCount>. No total line is written.
                returnValue = "<PUCount>" + luCount.ToString() + "</PUCount>";
            }

            return returnValue;
        }
    }
}
