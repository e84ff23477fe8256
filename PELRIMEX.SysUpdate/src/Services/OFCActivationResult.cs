namespace PELRIMEX.SysUpdate.Services
{
    /// <summary>
    /// The licence server's answer to an activation: its status and the activation code. It is
    /// stored inside the activation record (BinaryFormatter), hence [Serializable].
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class OFCActivationResult
    {
        private OFCActivationStatus activateStatusField;

        private string activationCodeField;

        public OFCActivationStatus ActivateStatus
        {
            get { return this.activateStatusField; }
            set { this.activateStatusField = value; }
        }

        public string ActivationCode
        {
            get { return this.activationCodeField; }
            set { this.activationCodeField = value; }
        }
    }
}
