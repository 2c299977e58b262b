namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Søgeform: opslag på nummer (GET) eller søgning (SEARCH)
    /// </summary>
    public enum CVR30TypeOfUnitType
    {
        NotDefined,
        UnitGet,
        UnitSearch
    }
}
