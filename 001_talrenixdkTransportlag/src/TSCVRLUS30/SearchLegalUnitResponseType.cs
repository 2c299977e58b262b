namespace talrenix.dk.Transportlag.TSCVRLUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchLegalUnitResponseType
    {

        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("LegalUnitIdentifier", Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", IsNullable = false)]
        public string[] LegalUnitIdentifierCollection { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool moreResultsExistIndicator { get; set; }
    }
}
