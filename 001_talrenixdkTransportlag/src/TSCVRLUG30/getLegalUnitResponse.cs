namespace talrenix.dk.Transportlag.TSCVRLUG30
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped = false)]
    public class getLegalUnitResponse
    {
        [MessageBodyMember(Name = "GetLegalUnitResponse", Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", Order = 0)]
        public GetLegalUnitResponseType GetLegalUnitResponse1;

        public getLegalUnitResponse()
        {

        }

    }
}
