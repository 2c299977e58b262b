namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchAddressType
    {

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 0)]
        public string StreetName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2003/02/13/",  Order = 1)]
        public string StreetBuildingIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/itst.dk/xml/schemas/2005/06/24/",  Order = 2)]
        public string CareOfName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/ebxml/xml/schemas/dkcc/2005/03/15/", Order = 3)]
        public string PostCodeIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/cpr.dk/xml/schemas/core/2005/03/18/", Order = 4)]
        public string MunicipalityCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/kms.dk/xml/schemas/2007/05/23/", Order = 5)]
        public string RegionCode { get; set; }
    }
}
