namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class AddressPostalExtendedType
    {

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 0)]
        public string StreetName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2003/02/13/", Order = 1)]
        public string StreetBuildingIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2003/02/13/", Order = 2)]
        public string StreetBuildingIdentifierTo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2003/02/13/", Order = 3)]
        public string FloorIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2003/02/13/", Order = 4)]
        public string SuiteIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 5)]
        public string PostCodeIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 6)]
        public string DistrictName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 7)]
        public string PostOfficeBoxIdentifier { get; set; }
    }
}
