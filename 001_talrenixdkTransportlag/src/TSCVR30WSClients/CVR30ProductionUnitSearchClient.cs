/*
 * Sends a production unit search to the searchProductionUnit web service and returns the matching
 * production unit identifiers as a list in a CVR30WSClientOutputCollection. GetPUSresponse creates
 * the proxy from the "ProductionUnitSearchPort" endpoint configuration and then checks the input.
 * It fills the request only with the name, telephone and address terms that are non-empty, and
 * always adds the credentials. As in the legal unit client, each step is appended to traceText.
 * Faults, client errors or a failed close clear returnState and append to messageText, and the
 * proxy is closed or aborted in finally.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using talrenix.dk.Transportlag.TSCVR30Objects;
using talrenix.dk.Transportlag.TSCVRPUS30;

namespace talrenix.dk.Transportlag.TSCVR30WSClients
{
    public class CVR30ProductionUnitSearchClient
    {

        public CVR30ProductionUnitSearchClient() { }

        public CVR30WSClientOutputCollection GetPUSresponse(CVR30WSClientInputSearch PUSinput)
        {
            CVR30WSClientOutputCollection result = new CVR30WSClientOutputCollection();

            result.returnState = true;
            result.messageText = string.Empty;

            result.className = "CVRProductionUnitSearchClient";
            result.methodeName = "GetPUSresponse";
            result.traceText = "/GetPUSresponse() ";

            ProductionUnitSearchPortTypeClient _ProductionUnitSearchPortTypeClient = null;

            try
            {
                // Unlike CVR30LegalUnitGetClient, the proxy is created before validation, so
                // finally closes it even when the input is rejected.
                _ProductionUnitSearchPortTypeClient = new TSCVRPUS30.ProductionUnitSearchPortTypeClient("ProductionUnitSearchPort");


                TSCVRPUS30.SearchProductionUnitRequestType PUSrequest = new TSCVRPUS30.SearchProductionUnitRequestType();


                // Also logged before validation; a null PUSinput throws here, after the proxy
                // already exists, and the general catch reports it.
                result.traceText += string.Format("/Input værdier: UserId={0} Password={1} searchName={2} streetName={3} streetBuildingIdentifier={4} postCodeIdentifier={5} Contact-term={6}",
                    PUSinput.userId, CVR30WSClientInput.PasswordForLogging, PUSinput.searchName,
                      PUSinput.streetName, PUSinput.streetBuildingIdentifier, PUSinput.postCodeIdentifier, PUSinput.telephone);


                if (!PUSinput.CheckInputGetData())
                {
                    result.returnState = false;
                    result.messageText = "Indtast værdi for \"ProductionUnitSearch\".";
                }
                else
                {

                    // Empty strings count as absent, so SearchName stays null rather than being
                    // set to an empty value.
                    if (!string.IsNullOrEmpty(PUSinput.searchName))
                    {
                        PUSrequest.SearchName = PUSinput.searchName;
                    }
                    // The telephone value is sent as the free-text term of a contact search, built
                    // from a TSCVRLUS30 type.
                    if (!string.IsNullOrEmpty(PUSinput.telephone))
                    {
                        TSCVRLUS30.SearchContactInformationType search = new TSCVRLUS30.SearchContactInformationType();
                        search.term = PUSinput.telephone;
                        PUSrequest.SearchContactInformation = search;
                    }


                    // The address block is attached only if at least one of the three parts is
                    // non-empty; with only postCodeIdentifier set, SearchAddress carries
                    // PostCodeIdentifier and leaves StreetName and StreetBuildingIdentifier null.
                    if (!string.IsNullOrEmpty(PUSinput.streetName) || !string.IsNullOrEmpty(PUSinput.streetBuildingIdentifier) ||
                                        !string.IsNullOrEmpty(PUSinput.postCodeIdentifier))
                    {
                        TSCVRLUS30.SearchAddressType addressInp = new TSCVRLUS30.SearchAddressType();
                        if (!string.IsNullOrEmpty(PUSinput.streetName))
                        {
                            addressInp.StreetName = PUSinput.streetName;
                        }
                        if (!string.IsNullOrEmpty(PUSinput.streetBuildingIdentifier))
                        {
                            addressInp.StreetBuildingIdentifier = PUSinput.streetBuildingIdentifier;
                        }
                        if (!string.IsNullOrEmpty(PUSinput.postCodeIdentifier))
                        {
                            addressInp.PostCodeIdentifier = PUSinput.postCodeIdentifier;
                        }

                        PUSrequest.SearchAddress = addressInp;
                    }

                    // Credentials are set regardless of which search terms were given.
                    PUSrequest.UserId = PUSinput.userId;
                    PUSrequest.Password = PUSinput.password;


                    TSCVRPUS30.SearchProductionUnitResponseType PUSresponse = new TSCVRPUS30.SearchProductionUnitResponseType();

                    List<string> units = new List<string>();


                    result.traceText += "/Udfør webservice metode \"searchProductionUnit\" ";

                    PUSresponse = _ProductionUnitSearchPortTypeClient.searchProductionUnit(PUSrequest);


                    if (PUSresponse != null)
                    {
                        result.traceText += "/PUSresponse findes ";

                        if (PUSresponse.ProductionUnitIdentifierCollection != null)
                        {
                            result.traceText += "/PUSresponse.ProductionUnitIdentifierCollection findes ";

                            // Copies the array into a new list in service order; an empty array
                            // gives an empty list, which differs from the null set when the
                            // collection or the whole response is missing.
                            for (int i = 0; i < PUSresponse.ProductionUnitIdentifierCollection.Length; i++)
                            {
                                units.Add(PUSresponse.ProductionUnitIdentifierCollection[i]);
                            }

                            result.unitIdentifierCollection = units;
                        }
                        else
                        {
                            result.traceText += "/PUSresponse.ProductionUnitIdentifierCollection findes ikke ";
                            // Null here, with returnState still true, means no collection came
                            // back, not that an error occurred.
                            result.unitIdentifierCollection = null;
                        }

                    }
                    else
                    {
                        result.traceText += "/PUSresponse findes ikke ";
                        result.unitIdentifierCollection = null;
                    }
                }

            }
            catch (System.ServiceModel.FaultException Fex)
            {
                // Uses the same message formats as CVR30LegalUnitGetClient, and this catch must
                // likewise stay ahead of the general Exception catch.
                result.returnState = false;
                result.messageText += string.Format("Service error: {0}: {1}", Fex.Code.Name, Fex.Reason);
            }
            catch (Exception ex)
            {
                result.returnState = false;
                result.messageText += "Client error: " + ex.Data.ToString() + " " + ex.ToString();
            }
            finally
            {


                try
                {
                    if (_ProductionUnitSearchPortTypeClient != null)
                    {
                        // Also reached for rejected input, since the proxy exists by then; a close
                        // failure sets returnState to false even when the search succeeded.
                        _ProductionUnitSearchPortTypeClient.Close();
                    }
                }
                catch (Exception ex)
                {
                    result.returnState = false;
                    result.messageText += string.Format("Proxy close : '{0}'", ex.Message);
                    // A faulted proxy cannot be closed; Abort releases its channel.
                    _ProductionUnitSearchPortTypeClient.Abort();

                }

            }


            return result;

        }
    }
}
