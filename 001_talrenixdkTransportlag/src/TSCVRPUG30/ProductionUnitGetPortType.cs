namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", ConfigurationName = "TSCVRPUG30.ProductionUnitGetPortType")]
    public interface ProductionUnitGetPortType
    {
        [OperationContractAttribute(Action = "http://rep.oio.dk/eogs/xml.wsdl/getProductionUnit", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        getProductionUnitResponse getProductionUnit(getProductionUnitRequest request);
    }
}
