namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;

    /// this dependency provides all needed informations regarding the users system. If these informations
    /// change, the system must be notified so that it changes appropriately. Furthermore the informations may
    /// also only calculated in this system a only once per dependency instance
    public interface ISystem
    {
        long GetCurrentTime(); // acess current system time
        ulong GetSessionNo(); // get session no of the system
        string GetUserName(); // get user name of this
        Guid CreateGUID(); // generate a GUID
        string GetDataBasePath(); // get path of connection database
    }
}
