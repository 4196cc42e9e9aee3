/*
 * Base contract for a database connection: Connect reports one of the ConectionStatus values,
 * Disconnect tells whether closing succeeded, and Initialize prepares the connection before use.
 */
namespace RalbeTia
{
    public abstract class DataBase
    {
        public enum ConectionStatus
        {
            eOk = 0,
            eFailedToConnect = 1,
            eServerNotRuning = 2,
            eAutorizationFailed = 3,
            eUnexpectedError = 4,
            eNoSuchDataBase  = 5,
            eNoPermision = 6, 
        };

        abstract public ConectionStatus Connect();
        abstract public bool Disconnect();
        abstract protected void Initialize();
        protected DataBase() { }
    }
}
