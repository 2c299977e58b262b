namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", ConfigurationName = "TSCVRLUS30.LegalUnitSearchPortType")]
    public interface LegalUnitSearchPortType
    {
        [OperationContractAttribute(Action = "http://rep.oio.dk/eogs/xml.wsdl/searchLegalUnit", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        searchLegalUnitResponse searchLegalUnit(searchLegalUnitRequest request);
    }
}
