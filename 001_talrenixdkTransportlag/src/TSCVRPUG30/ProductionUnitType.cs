namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class ProductionUnitType
    {

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", Order = 0)]
        public string ProductionUnitIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public ProductionUnitNameType ProductionUnitName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public LegalUnitAffiliationType LegalUnitAffiliation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public AddressLocationType AddressLocation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public ContactInformationType ContactInformation { get; set; }
    }
}
