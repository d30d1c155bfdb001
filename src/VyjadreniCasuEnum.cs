namespace AlriDor
{
    /// <summary>
    /// Způsob zobrazení času: desetinné hodiny nebo hodiny:minuty.
    /// </summary>
    public enum VyjadreniCasuEnum
    {
        Decimalni,
        HodinyMinuty
    }
}
