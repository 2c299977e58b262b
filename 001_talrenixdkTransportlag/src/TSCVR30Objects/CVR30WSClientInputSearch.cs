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

            // True when any one of the three address fields is filled; the fields need not be
            // complete.
            bool isSielAdrResponsIndexPnr = false;
            bool isSearchName = false;
            bool isTelefone = false;

            if (!string.IsNullOrEmpty(searchName))
            {
                isSearchName = true;
            }

            if (!string.IsNullOrEmpty(telephone))
            {
                isTelefone = true;
            }

            if (!string.IsNullOrEmpty(streetName) || !string.IsNullOrEmpty(streetBuildingIdentifier) || !string.IsNullOrEmpty(postCodeIdentifier))
            {
                isSielAdrResponsIndexPnr = true;
            }

            // Valid as soon as one group (name, address or telephone) has a value; the groups are
            // not checked against each other.
            if (!isSearchName && !isSielAdrResponsIndexPnr && !isTelefone)
            {
                returnvalue = false;
            }

            return returnvalue;
        }
    }
}
