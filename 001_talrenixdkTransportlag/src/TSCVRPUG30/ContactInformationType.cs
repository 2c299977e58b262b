namespace talrenix.dk.Transportlag.TSCVRPUG30
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://rep.oio.dk/eogs/xml.wsdl/")]
    public class ContactInformationType
    {

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public TelephoneType Telephone { get; set; }
    }
}
