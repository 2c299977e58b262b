/*
 * Request kinds from the caller: number, name, address, name plus address, telephone, or not
 * defined.
 */
namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Request-type fra kalderen
    /// </summary>
    public enum CVR30TypeOfNavisionRequestType
    {
        NOTDEFINED,
        NUMBER,
        NAME,
        ADDRESS,
        NAMEADDRESS,
        TELEPHONE
    }
}
