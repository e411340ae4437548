/*
 * Base for the business API tests. Each test class instance starts its own NoahClientService
 * through NoahClientStandIn, and xUnit calls Dispose after each test to stop it. Connect returns a
 * BusinessAPI whose events go to the shared CallBack, which records them for the tests to inspect.
 */
using System;
using System.Collections.Generic;
using NoahClient;
using Privevex.Noah.BusinessAPI;

namespace NoahSync4.Tests
{
    /// <summary>
    /// Base of the business API tests: the Noah client stand-in, started in this process on a free port.
    /// </summary>
    public abstract class NoahClientTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so _standIn already exists when
        /// _noahClient is read from it.
        /// </summary>
        protected readonly NoahClientStandIn _standIn = new NoahClientStandIn();
        protected readonly NoahClientService _noahClient;
        protected readonly CallBack _callBack = new CallBack();

        protected NoahClientTests()
        {
            _noahClient = _standIn.Service;
        }

        public virtual void Dispose()
        {
            _standIn.Dispose();
        }

        internal BusinessAPI Connect()
        {
            return _standIn.Connect(_callBack.BusinessAPIEvent);
        }

        protected class CallBack : IBSCallBack
        {
            public readonly List<IBusinessAPIEventArg> Events = new List<IBusinessAPIEventArg>();

            /// <summary>
            /// The patient-lookup and login callbacks all decline, returning false with zero or
            /// null out values.
            /// </summary>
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
                // Events may be added from another thread, so adding locks the list, as the
                // polling in ModulesTests does when reading.
                lock (Events)
                {
                    Events.Add(e);
                }
            }
        }
    }
}
