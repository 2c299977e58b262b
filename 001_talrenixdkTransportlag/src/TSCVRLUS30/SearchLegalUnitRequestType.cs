namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchLegalUnitRequestType : RequestBaseType
    {

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string SearchName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public SearchAddressType SearchAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public SearchContactInformationType SearchContactInformation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", Order = 3)]
        public string ActivityCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", Order = 4)]
        public string BusinessFormatCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public SearchLifecycleStartDateIntervalType SearchLifecycleStartDateInterval { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public SearchLifecycleStatusType SearchLifecycleStatus { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SearchLifecycleStatusSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", Order = 7)]
        public string CreditorStatusCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", Order = 8)]
        public string EmploymentIntervalCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public SearchNumberOfProductionUnitIntervalType SearchNumberOfProductionUnitInterval { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/cpr.dk/xml/schemas/2007/01/02/", Order = 10)]
        public string PersonCivilregistrationIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", Order = 11)]
        public bool AdvertisingProtectionIndicator { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdvertisingProtectionIndicatorSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string maximumNumberOfResultsType { get; set; }
    }
}
