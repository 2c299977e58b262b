namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class searchLegalUnitRequest
    {
        [MessageBodyMember(Name = "SearchLegalUnitRequest", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public SearchLegalUnitRequestType SearchLegalUnitRequest1;

        public searchLegalUnitRequest()
        {

        }

        public searchLegalUnitRequest(SearchLegalUnitRequestType SearchLegalUnitRequest1)
        {
            this.SearchLegalUnitRequest1 = SearchLegalUnitRequest1;
        }



    }
}
