namespace talrenix.dk.Transportlag.TSCVRPUS30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class SearchProductionUnitResponseType
    {

        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ProductionUnitIdentifier", Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", IsNullable = false)]
        public string[] ProductionUnitIdentifierCollection { get; set; }
    }
}
