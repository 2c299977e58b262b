/*
 * Carries the criteria for a name, address or telephone search; the manager fills only the fields
 * its request type needs.
 */
namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til søgeinput srvice
    /// </summary>
    public class CVR30WSClientInputSearch : CVR30WSClientInput
    {
        public string searchName;

        public string streetName;
        public string streetBuildingIdentifier;
        public string postCodeIdentifier;
        public string telephone;

        public CVR30WSClientInputSearch()
        {
        }

        /// <summary>
        /// Validering af inputdata
        /// </summary>
        /// <returns>Information foreligger</returns>
        public bool CheckInputGetData()
        {
            bool returnvalue = true;

            bool isAddress = false;
            bool isSearchName = false;
            bool isTelephone = false;

            if (!string.IsNullOrEmpty(searchName))
            {
                isSearchName = true;
            }

            if (!string.IsNullOrEmpty(telephone))
            {
                isTelephone = true;
            }

            // Any single one of the three address parts counts as an address search.
            if (!string.IsNullOrEmpty(streetName) || !string.IsNullOrEmpty(streetBuildingIdentifier) || !string.IsNullOrEmpty(postCodeIdentifier))
            {
                isAddress = true;
            }

            // Passes when at least one kind of criterion is present. For example, only a postal
            // code passes, while all fields null or empty fail.
            if (!isSearchName && !isAddress && !isTelephone)
            {
                returnvalue = false;
            }

            return returnvalue;
        }
    }
}
