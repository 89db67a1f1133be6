namespace Fendavel.MSystemHlp.Ras
{
    /// <summary>
    /// Kind of a phone book entry of the remote access service (RASENTRY.dwType).
    /// </summary>
    public enum RasEntryTypes
    {
        Phone = 1,
        Vpn = 2,
        Direct = 3,
        Internet = 4,
        Broadband = 5,
    }
}
