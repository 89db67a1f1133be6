/*
 * Declares the six actions the deskband can ask the application to perform.
 */
namespace Fendavel.Deskband
{
    public interface IDeskbandCommands
    {
        void OpenNM();
        void ShowStatistics();
        void ShowErrorAssistant();
        void NewConnection();
        void ShowInfo();
        void CloseNM();
    }
}
