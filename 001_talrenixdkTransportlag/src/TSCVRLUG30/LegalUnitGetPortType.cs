namespace talrenix.dk.Transportlag.TSCVRLUG30
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", ConfigurationName = "TSCVRLUG30.LegalUnitGetPortType")]
    public interface LegalUnitGetPortType
    {
        [OperationContractAttribute(Action = "http://rep.oio.dk/eogs/xml.wsdl/getLegalUnit", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        getLegalUnitResponse getLegalUnit(getLegalUnitRequest request);
    }
}
