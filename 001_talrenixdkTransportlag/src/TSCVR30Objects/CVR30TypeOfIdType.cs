namespace talrenix.dk.Transportlag.TSCVR30Objects
{
    /// <summary>
    /// Informationstype: juridisk enhed (CVR) eller produktionsenhed (PNR)
    /// </summary>
    public enum CVR30TypeOfIdType
    {
        NotDefined,
        LegalUnit,
        ProductionUnit
    }
}
