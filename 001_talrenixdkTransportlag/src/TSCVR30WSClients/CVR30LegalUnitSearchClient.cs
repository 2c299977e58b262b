/*
 * Sends a legal-unit search to the web service endpoint configured as "LegalUnitSearchPort" and
 * returns the matching legal-unit identifiers in a CVR30WSClientOutputCollection. GetLUSresponse
 * checks the input with CheckInputGetData and copies only the non-empty name, telephone and
 * address fields into a SearchLegalUnitRequestType. It then calls searchLegalUnit and copies the
 * returned identifier array into a list. Each step appends a segment to traceText, each failure
 * sets returnState to false and appends to messageText, and the proxy is closed in the finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using talrenix.dk.Transportlag.TSCVR30Objects;
using talrenix.dk.Transportlag.TSCVRLUS30;

namespace talrenix.dk.Transportlag.TSCVR30WSClients
{
    public class CVR30LegalUnitSearchClient
    {

        public CVR30LegalUnitSearchClient() { }

        /// <summary>
        /// Exceptions thrown in the try block are caught and reported in the result, so callers
        /// read returnState and messageText instead of catching.
        /// </summary>
        public CVR30WSClientOutputCollection GetLUSresponse(CVR30WSClientInputSearch LUSinput)
        {
            CVR30WSClientOutputCollection result = new CVR30WSClientOutputCollection();

            // Starts as success; each failure path below sets it to false.
            result.returnState = true;
            result.messageText = string.Empty;

            result.className = "CVRLegalUnitSearchClient";
            result.methodeName = "GetLUSresponse";
            // Each later step appends one "/..." segment, so after a failure the trace shows how
            // far the call got.
            result.traceText = "/GetLUSresponse() ";

            // Declared outside the try so the finally block can reach it; it stays null if the
            // constructor throws, which the null check there handles.
            LegalUnitSearchPortTypeClient _LegalUnitSearchPortTypeClient = null;

            try
            {
                // The string names an endpoint configuration from which ClientBase takes the
                // binding and address. The proxy is created before the input check, so it is
                // closed even when the input is rejected.
                _LegalUnitSearchPortTypeClient = new TSCVRLUS30.LegalUnitSearchPortTypeClient("LegalUnitSearchPort");


                TSCVRLUS30.SearchLegalUnitRequestType LUSrequest = new TSCVRLUS30.SearchLegalUnitRequestType();


                // The password slot is filled from CVR30WSClientInput.PasswordForLogging rather
                // than from LUSinput.password.
                result.traceText += string.Format("/Input værdier: UserId={0} Password={1} searchName={2} streetName={3} streetBuildingIdentifier={4} postCodeIdentifier={5} Contact-term={6}",
                    LUSinput.userId, CVR30WSClientInput.PasswordForLogging, LUSinput.searchName,
                      LUSinput.streetName, LUSinput.streetBuildingIdentifier, LUSinput.postCodeIdentifier, LUSinput.telephone);


                // When the check fails no request is sent and unitIdentifierCollection is left
                // untouched.
                if (!LUSinput.CheckInputGetData())
                {
                    result.returnState = false;
                    result.messageText = "Indtast værdi for \"LegalUnitSearch\".";
                }
                else
                {

                    // Null or empty fields stay null, so the XML serializer leaves those elements
                    // out of the request.
                    if (!string.IsNullOrEmpty(LUSinput.searchName))
                    {
                        LUSrequest.SearchName = LUSinput.searchName;
                    }
                    if (!string.IsNullOrEmpty(LUSinput.telephone))
                    {
                        TSCVRLUS30.SearchContactInformationType search = new TSCVRLUS30.SearchContactInformationType();
                        search.term = LUSinput.telephone;
                        LUSrequest.SearchContactInformation = search;
                    }


                    // The address element is built only when at least one of the three parts is
                    // given; for example, a postcode alone yields a SearchAddress holding only
                    // PostCodeIdentifier.
                    if (!string.IsNullOrEmpty(LUSinput.streetName) || !string.IsNullOrEmpty(LUSinput.streetBuildingIdentifier) ||
                                        !string.IsNullOrEmpty(LUSinput.postCodeIdentifier))
                    {
                        TSCVRLUS30.SearchAddressType addressInp = new TSCVRLUS30.SearchAddressType();
                        if (!string.IsNullOrEmpty(LUSinput.streetName))
                        {
                            addressInp.StreetName = LUSinput.streetName;
                        }
                        if (!string.IsNullOrEmpty(LUSinput.streetBuildingIdentifier))
                        {
                            addressInp.StreetBuildingIdentifier = LUSinput.streetBuildingIdentifier;
                        }
                        if (!string.IsNullOrEmpty(LUSinput.postCodeIdentifier))
                        {
                            addressInp.PostCodeIdentifier = LUSinput.postCodeIdentifier;
                        }

                        LUSrequest.SearchAddress = addressInp;
                    }

                    LUSrequest.UserId = LUSinput.userId;
                    LUSrequest.Password = LUSinput.password;


                    // This instance is replaced by the service result two statements later.
                    TSCVRLUS30.SearchLegalUnitResponseType LUSresponse = new TSCVRLUS30.SearchLegalUnitResponseType();

                    List<string> units = new List<string>();


                    result.traceText += "/Udfør webservice metode \"searchLegalUnit\" ";

                    // The wrapper packs the request into the searchLegalUnitRequest message
                    // contract and returns the unwrapped body; SOAP faults surface as
                    // FaultException.
                    LUSresponse = _LegalUnitSearchPortTypeClient.searchLegalUnit(LUSrequest);


                    if (LUSresponse != null)
                    {
                        result.traceText += "/LUSresponse findes ";

                        if (LUSresponse.LegalUnitIdentifierCollection != null)
                        {
                            result.traceText += "/LUSresponse.LegalUnitIdentifierCollection findes ";

                            // An empty array gives an empty list, while a missing collection gives
                            // null, so callers can tell "no matches" from "no collection".
                            for (int i = 0; i < LUSresponse.LegalUnitIdentifierCollection.Length; i++)
                            {
                                units.Add(LUSresponse.LegalUnitIdentifierCollection[i]);
                            }

                            result.unitIdentifierCollection = units;
                        }
                        else
                        {
                            result.traceText += "/LUSresponse.LegalUnitIdentifierCollection findes ikke ";
                            result.unitIdentifierCollection = null;
                        }

                    }
                    else
                    {
                        result.traceText += "/LUSresponse findes ikke ";
                        result.unitIdentifierCollection = null;
                    }
                }

            }
            catch (System.ServiceModel.FaultException Fex)
            {
                result.returnState = false;
                // Appends rather than assigns, so a later proxy-close failure adds its text after
                // this one.
                result.messageText += string.Format("Service error: {0}: {1}", Fex.Code.Name, Fex.Reason);
            }
            catch (Exception ex)
            {
                result.returnState = false;
                // Any other failure, such as a communication error or timeout, is reported with
                // ex.ToString(), which includes the stack trace.
                result.messageText += "Client error: " + ex.Data.ToString() + " " + ex.ToString();
            }
            finally
            {


                // Close runs in its own try so a close failure cannot escape the method; it can
                // still turn an otherwise successful call into returnState false.
                try
                {
                    if (_LegalUnitSearchPortTypeClient != null)
                    {
                        _LegalUnitSearchPortTypeClient.Close();
                    }
                }
                catch (Exception ex)
                {
                    result.returnState = false;
                    result.messageText += string.Format("Proxy close : '{0}'", ex.Message);
                    // A faulted proxy cannot be closed; Abort releases its channel.
                    _LegalUnitSearchPortTypeClient.Abort();

                }

            }


            return result;

        }
    }
}
