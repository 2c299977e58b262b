/*
 * Carries the status, error details and trace text shared by client results; the manager appends
 * traceText and throws when returnState is false.
 */
namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til output fra forretningslag
    /// </summary>
    public class CVR30WSClientOutput
    {
        public string messageText;
        public bool returnState;
        public string traceText;
        public string className;
        public string methodeName;
        
        public CVR30WSClientOutput()
        {
        }
    }
}
