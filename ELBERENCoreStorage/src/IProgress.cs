/*
 * Contract for reporting progress as a number and polling for an abort request.
 */
namespace ELBEREN.CoreStorage
{
    public interface IProgress
    {
        int Progress { get; set; }
        bool Abort { get; }
    }
}
