/*
 * Holds the credentials and id type shared by the Get and Search request objects that the manager
 * fills for the clients.
 */
namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til inputparametre til forretningslaget
    /// </summary>
    public class CVR30WSClientInput
    {
        public const string PasswordForLogging = "(Not logged)";

        public string userId;
        public string password;

        public CVR30TypeOfIdType typeOfId;

        public CVR30WSClientInput()
        {
        }
    }
}
