/*
 * Carries the identifier and level for one direct unit fetch; the manager builds a new one for
 * each unit it fetches.
 */
namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til inputparametre 
    /// </summary>
    public class CVR30WSClientInputGet : CVR30WSClientInput
    {
        public string unitIdentifier;
        public string level;
        
        public CVR30WSClientInputGet()
        {            
        }

        /// <summary>
        /// Validering af numre
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool CheckInputGetData()
        {
            bool returnvalue = true;

            // This only checks presence: a null or empty identifier fails, and any other text
            // passes.
            if (string.IsNullOrEmpty(unitIdentifier))
            {
                returnvalue = false;
            }

            return returnvalue;
        }
    }
}
