/*
 * Fetches one production unit by its identifier from the web service endpoint configured as
 * "ProductionUnitGetPort" and flattens it into a CVR30OutputUnitData inside a
 * CVR30WSClientOutputUnit. GetPUGresponse checks the input, then builds a
 * GetProductionUnitRequestType from the identifier, level and credentials and calls
 * getProductionUnit. From the returned unit it copies the legal-unit link, number, name, postal
 * address and telephone, each only when every object on its path is non-null. It follows the same
 * result conventions as the legal-unit search: a step-by-step traceText, returnState cleared on
 * failure, messageText appended to, and the proxy closed in finally.
 */
using System;
using System.ServiceModel;
using talrenix.dk.Transportlag.TSCVR30Objects;
using System.ServiceModel.Channels;
using talrenix.dk.Transportlag.TSCVRPUG30;

namespace talrenix.dk.Transportlag.TSCVR30WSClients
{
    public class CVR30ProductionUnitGetClient
    {


        public CVR30ProductionUnitGetClient() { }


        /// <summary>
        /// Exceptions thrown in the try block are caught and folded into returnState and
        /// messageText, so the caller inspects the returned object.
        /// </summary>
        public CVR30WSClientOutputUnit GetPUGresponse(CVR30WSClientInputGet PUGinput)
        {
            CVR30WSClientOutputUnit result = new CVR30WSClientOutputUnit();

            result.returnState = true;
            result.messageText = string.Empty;

            result.className = "CVRProductionUnitGetClient";
            result.methodeName = "GetPUGresponse";
            result.traceText = "/GetPUGresponse() ";


            // Stays null when the input check fails, so the finally block then skips Close.
            ProductionUnitGetPortTypeClient _ProductionUnitGetPortTypeClient = null;

            try
            {

                // The inputs are traced before validation, so rejected input still appears in
                // traceText; the password slot uses PasswordForLogging.
                result.traceText += string.Format("/Input værdier: UserId={0} Password={1} level={2} ProductionUnitIdentifier={3} ",
                    PUGinput.userId, CVR30WSClientInput.PasswordForLogging, PUGinput.level, PUGinput.unitIdentifier);

                // On failure no proxy is created, no call is made and searchResult is left
                // untouched.
                if (!PUGinput.CheckInputGetData())
                {
                    result.returnState = false;
                    result.messageText = "Indtast værdi for \"ProductionUnitGet\".";
                }
                else
                {

                    // Created only after validation passes, unlike the legal-unit search client,
                    // which creates its proxy first.
                    _ProductionUnitGetPortTypeClient = new TSCVRPUG30.ProductionUnitGetPortTypeClient("ProductionUnitGetPort");


                    TSCVRPUG30.GetProductionUnitRequestType pugRequest = new TSCVRPUG30.GetProductionUnitRequestType();

                    result.traceText += "/Set input values ";

                    pugRequest.ProductionUnitIdentifier = PUGinput.unitIdentifier;

                    // level is serialized as an XML attribute of the request, not as a child
                    // element.
                    pugRequest.level = PUGinput.level;

                    pugRequest.Password = PUGinput.password;
                    pugRequest.UserId = PUGinput.userId;

                    // These three starting instances are placeholders; each is replaced by the
                    // response or by one of its parts before use.
                    TSCVRPUG30.GetProductionUnitResponseType pugResponse = new TSCVRPUG30.GetProductionUnitResponseType();

                    TSCVRPUG30.ProductionUnitType unit = new TSCVRPUG30.ProductionUnitType();
                    TSCVRPUG30.AddressPostalExtendedType address = new TSCVRPUG30.AddressPostalExtendedType();

                    CVR30OutputUnitData resultData = new CVR30OutputUnitData();

                    // typeOfId comes from the input, not from the service, and reaches the caller
                    // only if a production unit is returned.
                    resultData.typeOfId = PUGinput.typeOfId;


                    result.traceText += "/Udfør webservice metode \"getProductionUnit\" ";


                    // May throw FaultException for a SOAP fault or another exception for transport
                    // errors, both handled by the catch blocks below.
                    pugResponse = _ProductionUnitGetPortTypeClient.getProductionUnit(pugRequest);


                    if (pugResponse != null)
                    {
                        result.traceText += "/PUGresponse findes ";
                        if (pugResponse.ProductionUnit != null)
                        {
                            result.traceText += "/PUGresponse.ProductionUnit findes ";
                            unit = pugResponse.ProductionUnit;

                            // Each trace segment is written before its null checks, so if copying
                            // throws, the last segment names the section being copied.
                            result.traceText += "/CVRnumber ";
                            // Fields whose source objects are missing keep whatever default
                            // CVR30OutputUnitData gives them; no error is raised.
                            if (unit.LegalUnitAffiliation != null && unit.LegalUnitAffiliation.LegalUnitIdentifier != null)
                            {
                                resultData.legalUnitIdentifier = unit.LegalUnitAffiliation.LegalUnitIdentifier;
                            }

                            result.traceText += "/ProductionUnitNumber ";
                            if (unit.ProductionUnitIdentifier != null)
                            {
                                resultData.productionUnitIdentifier = unit.ProductionUnitIdentifier;
                            }

                            result.traceText += "/ProductionUnitName ";
                            if (unit.ProductionUnitName != null && unit.ProductionUnitName.name != null)
                            {
                                resultData.productionUnitName = unit.ProductionUnitName.name;
                            }

                            result.traceText += "/AddressLocation ";
                            // Only the AddressPostalExtended form of AddressLocation is read; a
                            // location without it leaves every address field unset.
                            if (unit.AddressLocation != null && unit.AddressLocation.AddressPostalExtended != null)
                            {

                                address = unit.AddressLocation.AddressPostalExtended;

                                if (address.StreetName != null)
                                {
                                    resultData.streetName = address.StreetName;
                                }
                                if (address.StreetBuildingIdentifier != null)
                                {
                                    resultData.streetBuildingIdentifier = address.StreetBuildingIdentifier;
                                }

                                if (address.StreetBuildingIdentifierTo != null)
                                {
                                    resultData.streetBuildingIdentifierTo = address.StreetBuildingIdentifierTo;
                                }

                                if (address.FloorIdentifier != null)
                                {
                                    resultData.floorIdentifier = address.FloorIdentifier;
                                }

                                if (address.SuiteIdentifier != null)
                                {
                                    resultData.suiteIdentifier = address.SuiteIdentifier;
                                }

                                if (address.PostCodeIdentifier != null)
                                {
                                    resultData.postCodeIdentifier = address.PostCodeIdentifier;
                                }
                                if (address.DistrictName != null)
                                {
                                    resultData.districtName = address.DistrictName;
                                }
                                if (address.PostOfficeBoxIdentifier != null)
                                {
                                    resultData.postOfficeBoxIdentifier = address.PostOfficeBoxIdentifier;
                                }
                            }

                            result.traceText += "/Telephone ";
                            // The telephone needs three levels present: ContactInformation,
                            // Telephone and TelephoneNumberIdentifier.
                            if (unit.ContactInformation != null && unit.ContactInformation.Telephone != null &&
                                    unit.ContactInformation.Telephone.TelephoneNumberIdentifier != null)
                            {
                                resultData.telephone = unit.ContactInformation.Telephone.TelephoneNumberIdentifier;
                            }


                            // searchResult is set only here; a null response or a null
                            // ProductionUnit sets it to null instead.
                            result.searchResult = resultData;



                        }
                        else
                        {
                            result.traceText += "/PUGresponse.ProductionUnit findes ikke ";
                            result.searchResult = null;

                        }

                    }
                    else
                    {
                        result.traceText += "/PUGresponse findes ikke ";
                        result.searchResult = null;
                    }
                }

            }
            catch (System.ServiceModel.FaultException Fex)
            {
                result.returnState = false;
                // Appended rather than assigned, so a close failure in finally adds its message
                // after this one.
                result.messageText += string.Format("Service error: {0}: {1}", Fex.Code.Name, Fex.Reason);
            }
            catch (Exception ex)
            {
                result.returnState = false;
                // Other exceptions are reported with their full ToString() text, stack trace
                // included.
                result.messageText += "Client error: " + ex.Data.ToString() + " " + ex.ToString();
            }
            finally
            {


                // Close is wrapped so its failure stays inside the result; it sets returnState to
                // false even after a successful lookup.
                try
                {
                    if (_ProductionUnitGetPortTypeClient != null)
                    {
                        _ProductionUnitGetPortTypeClient.Close();
                    }
                }
                catch (Exception ex)
                {
                    result.returnState = false;
                    result.messageText += string.Format("Proxy close : '{0}'", ex.Message);
                    // A faulted proxy cannot be closed; Abort releases its channel.
                    _ProductionUnitGetPortTypeClient.Abort();

                }

            }


            return result;
        }


    }
}
