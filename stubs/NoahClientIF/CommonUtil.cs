// Stands in for Noah's PRIVEVEX.Noah.CommonUtil assembly: the command-line types LaunchInfo of
// Privevex.Noah uses. Only the types and members Privevex.Noah calls are here.
using System;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static class CmdLineBusinessAPI
    {
        public enum AppToConnectType { }
    }
}
