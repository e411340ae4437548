using System.Linq;

using PRIVEVEX.Noah.CommonUtil;

using Microsoft.Win32;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Information about how NOAH was launched.
    /// </summary>
    public class LaunchInfo
    {
        /// <summary>
        /// Gets whether NOAH was started from a NOAH system
        /// </summary>
        public bool StartedFromNoah
        {
            // Defaults to true, so a new instance reports a start from a NOAH system until this
            // assembly sets false.
            get;
            internal set;
        } = true;

        /// <summary>
        /// Gets the NOAH modules which was originally connected to by other NOAH systems.
        /// Can be <c>null</c> if NOAH was started without the direct intention to connect to a specific module.
        /// </summary>
        public NoahAppType? AppToConnect
        {
            // Stays null unless this assembly assigns a module.
            get;
            internal set;
        }

        /// <summary>
        /// Every input, including a given value, maps to null here, so the result never names a
        /// module.
        /// </summary>
        private NoahAppType? FromNCAppToConnect(CmdLineBusinessAPI.AppToConnectType? NCAppConnectType)
        {
            return null;
        }

        /// <summary>
        /// Gets the module ID which triggered NOAH to be started
        /// </summary>
        public int? StartedFromModuleID;
    }
}
