namespace talrenix.dk.Transportlag.TSCVRLUG30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class getLegalUnitRequest
    {
        [MessageBodyMember(Name = "GetLegalUnitRequest", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public GetLegalUnitRequestType GetLegalUnitRequest1;

        public getLegalUnitRequest()
        {

        }

    }
}
