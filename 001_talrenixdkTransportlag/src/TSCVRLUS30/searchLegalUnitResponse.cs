namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class searchLegalUnitResponse
    {
        [MessageBodyMember(Name = "SearchLegalUnitResponse", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public SearchLegalUnitResponseType SearchLegalUnitResponse1;

        public searchLegalUnitResponse()
        {

        }

        public searchLegalUnitResponse(SearchLegalUnitResponseType SearchLegalUnitResponse1)
        {
            this.SearchLegalUnitResponse1 = SearchLegalUnitResponse1;
        }



    }
}
