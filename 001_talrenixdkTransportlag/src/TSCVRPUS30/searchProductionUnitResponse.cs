namespace talrenix.dk.Transportlag.TSCVRPUS30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class searchProductionUnitResponse
    {
        [MessageBodyMember(Name = "SearchProductionUnitResponse", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public SearchProductionUnitResponseType SearchProductionUnitResponse1;

        public searchProductionUnitResponse()
        {

        }

    }
}
