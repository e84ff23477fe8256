namespace PELRIMEX.Common.Interface.PELRIMEXMailService
{
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BRAVAFEN_MAIL_TEMPLATE))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18046")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.pelrenor.com/")]
    public partial class BRAVAFEN_MAIL : object {
    }
}
