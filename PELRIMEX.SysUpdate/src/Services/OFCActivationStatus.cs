namespace PELRIMEX.SysUpdate.Services
{
    /// <summary>
    /// Status the licence server (PelreNorRegister) answers for an activation. The wizard's
    /// error step keys its messages on the numeric value and shows it as the error number.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum OFCActivationStatus
    {
        ACTIVATED,
        DEACTIVATED,
        ALREADYASSOCIATEDSERIALNUMBER,
        INVALIDREQUESTCODE,
        INVALIDSERIALNUMBER,
        INVALIDACTIVATIONCODE,
        OFCPRODUCTPLATFORMDONOTMATCH,
        PRODUCTNOTPAID,
        PURCHASENOTEXISTS,
        SEEDPRODUCTDONOTEXIST,
        UNKNOWNSERIALNUMBER,
        UNKNOWN
    }
}
