using System.Collections.Generic;

namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til håndtering af outputdata fra forretningslag ifm. søgning
    /// </summary>
    public class CVR30WSClientOutputCollection : CVR30WSClientOutput
    {
        /// <summary>
        /// Identifiers found by a search; may be null, which the manager treats as no hits.
        /// </summary>
        public List<string> unitIdentifierCollection;

        public CVR30WSClientOutputCollection()
        {
        }
    }
}
