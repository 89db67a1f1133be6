/*
 * Bit flags for a stored stream's key source, plus GZip compression and Temp.
 */
namespace ELBEREN.CoreStorage
{
    [System.Flags]
    public enum ELBERENStorageEncryption
    {
        Hardware = 0,
        Phrase = 1,
        User = 2,
        None = 4,
        Generated = 8,
        GZip = 16,
        Temp = 64,
    }
}
