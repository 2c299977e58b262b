namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class LegalUnitAffiliationType
    {

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://rep.oio.dk/eogs/xml.schema/", DataType = "integer", Order = 0)]
        public string LegalUnitIdentifier { get; set; }
    }
}
