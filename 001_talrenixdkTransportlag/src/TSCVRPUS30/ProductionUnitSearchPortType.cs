namespace talrenix.dk.Transportlag.TSCVRPUS30
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/", ConfigurationName = "TSCVRPUS30.ProductionUnitSearchPortType")]
    public interface ProductionUnitSearchPortType
    {
        [OperationContractAttribute(Action = "http://rep.oio.dk/eogs/xml.wsdl/searchProductionUnit", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        searchProductionUnitResponse searchProductionUnit(searchProductionUnitRequest request);
    }
}
