namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Dataklasse til håndtering af outputdata fra forretningslag ifm. get
    /// </summary>
    public class CVR30WSClientOutputUnit : CVR30WSClientOutput
    {
        /// <summary>
        /// May be null after a successful call; the manager then counts nothing for that unit.
        /// </summary>
        public CVR30OutputUnitData searchResult;

        public CVR30WSClientOutputUnit()
        {
        }
    }
}
