// Stand-in for the Noah 4 server SDK's NOAHErrorLib: the exception a database layer throws and the
// error types AccesDB names.
using System;

namespace NOAHErrorLib
{
    public enum NOAHErrorType
    {
        NOAH_E_DB_BAD_OBJECT,
        NOAH_E_DB_CLIENT_NOT_FOUND,
        NOAH_E_DB_USER_NOT_FOUND,
        NOAH_E_DB_SESSION_NOT_FOUND,
        NOAH_E_DB_ACTION_NOT_FOUND,
        NOAH_E_DB_PREFERENCE_NOT_FOUND,
        NOAH_E_DB_PREFERENCE_ALLREADY_EXISTS
    }

    [Serializable]
    public class NoahDatabaseException : Exception
    {
        public NOAHErrorType ErrorType { get; private set; }

        public NoahDatabaseException(NOAHErrorType errorType)
            : base(errorType.ToString())
        {
            ErrorType = errorType;
        }

        public NoahDatabaseException(Exception innerException, NOAHErrorType errorType)
            : base(errorType.ToString() + ": " + innerException.Message, innerException)
        {
            ErrorType = errorType;
        }
    }
}
