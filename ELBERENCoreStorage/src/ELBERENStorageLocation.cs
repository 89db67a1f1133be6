/*
 * Numbered choices of where stored data lives.
 */
namespace ELBEREN.CoreStorage
{
    public enum ELBERENStorageLocation
    {
        Global = 0,
        User = 1,
        ProgramData = 2,
        Root = 3,
        Temp = 4,
    }
}
