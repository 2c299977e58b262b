namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetProductionUnitRequestType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class RequestBaseType
    {

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string UserId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Password { get; set; }
    }
}
