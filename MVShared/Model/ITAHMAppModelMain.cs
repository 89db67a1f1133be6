using Fendavel.MInfraIS2.Info;

namespace MVShared.Model
{
    /// <summary>
    /// The program's model as its parts see it.
    /// </summary>
    public interface ITAHMAppModelMain
    {
        MInfraISClientInfoMain GetMInfraISClientInfoMain();
        MInfraISClientInfoCBImpl GetMInfraISClientInfoCBImpl();

        /// <summary>
        /// Null while the state is not known.
        /// </summary>
        bool? IsINetAvailable();

        /// <summary>
        /// The connection the internet currently runs over, or null.
        /// </summary>
        CMIOB_Connection GetDefaultInetConnection();
        string GetCurrentWANIPAddress();

        /// <summary>
        /// Ends the program with the given exit code.
        /// </summary>
        void ShutdownApp(int exitCode);
    }
}
