namespace talrenix.dk.Transportlag.TSCVRPUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchProductionUnitRequestType : TSCVRLUS30.RequestBaseType
    {

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string SearchName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public TSCVRLUS30.SearchAddressType SearchAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public TSCVRLUS30.SearchContactInformationType SearchContactInformation { get; set; }
    }
}
