/*
 * Starts the business API with a callback that refuses every request and only prints events, then
 * reports the connection state. The exit code is 0 when Initialize succeeds and 1 when it throws
 * ArgumentException.
 */
using System;
using Privevex.Noah.BusinessAPI;

namespace NoahModule
{
    /// <summary>
    /// A module's start: it initializes the business API against the Noah client on this machine
    /// (127.0.0.1:8200) as the app type given (NoahSuite by default) and prints what comes back.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Enum.Parse is case-sensitive here. A name outside NoahAppType throws
            // ArgumentException at this point, before the try, so it ends the program instead of
            // giving exit code 1.
            NoahAppType appType = args.Length > 0 ? (NoahAppType)Enum.Parse(typeof(NoahAppType), args[0]) : NoahAppType.NoahSuite;
            using (BusinessAPI api = new BusinessAPI())
            {
                try
                {
                    api.Initialize(new CallBack(), appType);
                    Console.WriteLine("Connected as {0}: {1}", appType, api.ConnectionState);
                    return 0;
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine("Refused: {0}", e.Message);
                    return 1;
                }
            }
        }

        /// <summary>
        /// Every query answers false with an empty out value (0 or null), so the API never gets a
        /// patient or a login from this module.
        /// </summary>
        class CallBack : IBSCallBack
        {
            public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
            {
                PatientID = 0;
                return false;
            }

            public bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID)
            {
                PatientID = null;
                return false;
            }

            public bool Login(out int UserID)
            {
                UserID = 0;
                return false;
            }

            public void BusinessAPIEvent(object source, IBusinessAPIEventArg e)
            {
                Console.WriteLine("Event {0}, patient {1}", e.EventType, e.PatientId);
            }
        }
    }
}
