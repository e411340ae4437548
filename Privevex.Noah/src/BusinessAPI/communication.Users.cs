using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The Noah client calls of the users, the language and region, the call context and the
    /// client's data without a login.
    /// </summary>
    internal partial class communication
    {
        internal IUser GetUser(string loginName)
        {
            return _noahClient.GetUser(loginName);
        }

        internal int LanguageID
        {
            get { return _noahClient.LanguageID; }
        }

        internal int RegionID
        {
            get { return _noahClient.RegionID; }
        }

        /// <summary>
        /// The context the Noah client passes on with this module's calls; a new connection starts
        /// with ModuleInitialCallContext.
        /// </summary>
        internal object CallContext
        {
            get { return _noahClient.CallContext; }
            set { _noahClient.CallContext = value; }
        }

        internal void GetNoahClientData(out int currentUserID, out string currentUserName, out int currentPatientID,
                                        out string currentPatientName, out string serverName, bool setTimeAllDisconnected)
        {
            IStaticCmds cmds;
            StaticCommands(out cmds);
            cmds.GetNoahClientData(out currentUserID, out currentUserName, out currentPatientID, out currentPatientName,
                                   out serverName, setTimeAllDisconnected);
        }
    }
}
