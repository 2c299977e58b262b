namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class LegalUnitSearchPortTypeClient : System.ServiceModel.ClientBase<LegalUnitSearchPortType>, LegalUnitSearchPortType
    {

        public LegalUnitSearchPortTypeClient()
            : base()
        {
        }

        public LegalUnitSearchPortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public LegalUnitSearchPortTypeClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public LegalUnitSearchPortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public LegalUnitSearchPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }


        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        searchLegalUnitResponse LegalUnitSearchPortType.searchLegalUnit(searchLegalUnitRequest request)
        {

            return base.Channel.searchLegalUnit(request);
        }

        public SearchLegalUnitResponseType searchLegalUnit(SearchLegalUnitRequestType SearchLegalUnitRequest1)
        {
            searchLegalUnitRequest inValue = new searchLegalUnitRequest();
            inValue.SearchLegalUnitRequest1 = SearchLegalUnitRequest1;
            searchLegalUnitResponse retVal = ((LegalUnitSearchPortType)(this)).searchLegalUnit(inValue);
            return retVal.SearchLegalUnitResponse1;
        }


    }
}
