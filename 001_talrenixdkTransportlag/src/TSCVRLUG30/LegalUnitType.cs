namespace talrenix.dk.Transportlag.TSCVRLUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class LegalUnitType
    {

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", Order = 0)]
        public string LegalUnitIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public LegalUnitNameType LegalUnitName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public TSCVRPUG30.AddressLocationType AddressLocation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public TSCVRPUG30.ContactInformationType ContactInformation { get; set; }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ProductionUnitIdentifier", Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", IsNullable = false)]
        public string[] ProductionUnitIdentifierCollection { get; set; }
    }
}
