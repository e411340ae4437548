/*
 * Starts the process as a Windows service hosting one SyncService instance.
 */
using System.ServiceProcess;

namespace EVDERIA.SyncService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new SyncService() });
        }
    }
}
