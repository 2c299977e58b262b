namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchNumberOfProductionUnitIntervalType
    {

        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger",  Order = 0)]
        public string StartNumber { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger", Order = 1)]
        public string EndNumber { get; set; }
    }
}
