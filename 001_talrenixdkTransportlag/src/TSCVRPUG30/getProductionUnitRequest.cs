namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class getProductionUnitRequest
    {
        [MessageBodyMember(Name = "GetProductionUnitRequest", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public GetProductionUnitRequestType GetProductionUnitRequest1;

        public getProductionUnitRequest()
        {

        }

    }
}
