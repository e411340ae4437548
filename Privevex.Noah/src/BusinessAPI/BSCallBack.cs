/*
 * Types through which a business system registers with the Noah client and answers its callbacks.
 * NoahPreInit.PreInit maps the request's app type to the client library's enum and asks the
 * connection for the given server and port to pre-initialize. It passes a BSCallBack that forwards
 * each client callback to the business system's IBSCallBack. PreUninit later withdraws the last
 * accepted request. AppAcceptState and AppPermission hold accept-state and permission data.
 */
using System;
using System.Diagnostics;

namespace Privevex.Noah.BusinessAPI
{
    using Noah = Privevex.Noah.ClientIF;

    /// <summary>
    /// Extends an accept state with the module it belongs to, a nested AcceptState and the states
    /// in other instances, and is marked for serialization.
    /// </summary>
    [Serializable]
    public class AppAcceptState : AcceptState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_ModuleID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AcceptState m_AccepState;

        public int ModuleID
        {
            get { return m_ModuleID; }
            set { m_ModuleID = value; }
        }

        public AcceptState AccepState
        {
            get { return m_AccepState; }
            set { m_AccepState = value; }
        }

        /// <summary>
        /// The app's accept states in the other Noah instances.
        /// </summary>
        public AcceptState[] InstanceAcceptStates { get; set; }

    }

    /// <summary>
    /// A business system's request to connect to the Noah client, as PreInit receives it.
    /// </summary>
    public class RequestBSConnectNC
    {
        public NoahAppType AppType { get; set; }
        /// <summary>
        /// What the Noah client calls back.
        /// </summary>
        public IBSCallBack CallBack { get; set; }
        /// <summary>
        /// Where the Noah client is; null takes LocationSelection and LocationTCPPort.
        /// </summary>
        public string ServerName { get; set; }
        public int? ServerTCPPort { get; set; }
    }

    /// <summary>
    /// A permission's definition; after construction only Required, Default, Selected and
    /// AllowedAccessForApps can be changed from outside.
    /// </summary>
    public class AppPermission
    {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_PermissionID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String m_Name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AppDataType m_Type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_Required;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_Default;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_ReadOnly;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_MinLength;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_MaxLength;

        /// <summary>
        /// This constructor leaves AllowedAccessForApps null.
        /// </summary>
        public AppPermission(Int32 permissionID, String name, AppDataType type, bool required,
        bool def, bool readOnly, int minLength, int maxLength)
        {
            this.m_PermissionID = permissionID;
            this.m_Name = name;
            this.m_Type = type;
            this.m_Required = required;
            this.m_Default = def;
            this.m_ReadOnly = readOnly;
            this.m_MinLength = minLength;
            this.m_MaxLength = maxLength;
        }

        /// <summary>
        /// A permission as the Noah client stores it: id, text and the apps it is allowed for.
        /// </summary>
        public AppPermission(int permissionID, string text, int[] allowedAccessForApps)
            : this(permissionID, text, default(AppDataType), false, false, false, 0, 0)
        {
            // A null list becomes an empty array, so this constructor never leaves
            // AllowedAccessForApps null; the remaining fields take false, zero and the default
            // AppDataType.
            AllowedAccessForApps = allowedAccessForApps ?? new int[0];
        }

        public int[] AllowedAccessForApps { get; set; }
        public bool Selected { get; set; }

        public int PermissionID
        {
            get
            {
                return m_PermissionID;
            }
            private set
            {
                m_PermissionID = value;
            }
        }
        
        public String Name
        {
            get
            {
                return m_Name;
            }
            private set
            {
                m_Name = value;
            }
        }

        public AppDataType Type
        {
            get
            {
                return m_Type;
            }
            private set
            {
                m_Type = value;
            }
        }

        public bool Required
        {
            get
            {
                return m_Required;
            }
            set
            {
                m_Required = value;
            }
        }

        public bool Default
        {
            get
            {
                return m_Default;
            }
            set
            {
                m_Default = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            private set
            {
                m_ReadOnly = value;
            }
        }

         public int MinLength
        {
            get
            {
                return m_MinLength;
            }
            private set
            {
                m_MinLength = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return m_MaxLength;
            }
            private set
            {
                m_MaxLength = value;
            }
        }
    }
    public static class NoahPreInit
    {
        /// <summary>
        /// Maps the seven business-API app types onto the client library's enum case by case, not
        /// by numeric value; any other value throws ArgumentException.
        /// </summary>
        internal static Noah.NoahAppType ToNoahClientCoreNoahAppType(NoahAppType at)
        {
            switch (at)
            {
                case NoahAppType.IntegratedDE:
                    return Noah.NoahAppType.IntegratedDE;
                case NoahAppType.WebClient:
                    return Noah.NoahAppType.WebClient;
                case NoahAppType.MedicalDocumentSystem:
                    return Noah.NoahAppType.MedicalDocumentSystem;
                case NoahAppType.IntegratedAdministrator:
                    return Noah.NoahAppType.IntegratedAdministrator;
                case NoahAppType.IntegratedDMS:
                    return Noah.NoahAppType.IntegratedDMS;
                case NoahAppType.IntegratedILS:
                    return Noah.NoahAppType.IntegratedILS;
                case NoahAppType.IntegratedPDE:
                    return Noah.NoahAppType.IntegratedPDE;
            }
            throw new ArgumentException();
        }
        /// <summary>
        /// The request PreInit announced last.
        /// </summary>
        private static RequestBSConnectNC s_request;

        /// <summary>
        /// Announces the business system of the request to the Noah client, which then calls it back
        /// through a BSCallBack; false when the Noah client refuses it.
        /// </summary>
        public static bool PreInit(Privevex.Noah.BusinessAPI.RequestBSConnectNC r)
        {
            // The connection is fetched before the arguments are evaluated, so an unmapped app
            // type throws after the lookup but before PreInit, leaving s_request unchanged.
            Noah.NoahClientConnect connect = communication.GetNoahClientConnect(r.ServerName, r.ServerTCPPort);
            if (!connect.PreInit(ToNoahClientCoreNoahAppType(r.AppType), new BSCallBack(r.CallBack)))
            {
                return false;
            }
            // The request is stored only after the client accepts it, and a later accepted PreInit
            // replaces it, so PreUninit withdraws only the last one.
            s_request = r;
            return true;
        }
        /// <summary>
        /// Withdraws what PreInit announced; true as well when nothing was announced.
        /// </summary>
        public static bool PreUninit()
        {
            RequestBSConnectNC r = s_request;
            if (r == null)
            {
                return true;
            }
            // Cleared before the client call, so even when PreUninit returns false or throws, a
            // second call returns true without contacting the client.
            s_request = null;
            // Looks up the connection with the stored request's server and port and withdraws its
            // app type.
            return communication.GetNoahClientConnect(r.ServerName, r.ServerTCPPort).PreUninit(ToNoahClientCoreNoahAppType(r.AppType));
        }
    }
    /// <summary>
    /// As a MarshalByRefObject it is passed by reference across remoting boundaries, so the
    /// client's calls run here and reach the wrapped business system.
    /// </summary>
    public class BSCallBack :MarshalByRefObject, Noah.IBSCallBack
    {
        IBSCallBack BusinessSystem;
        public BSCallBack(IBSCallBack bs)
        {
            // The wrapped callback is stored as given; a null here makes every forwarded call
            // throw NullReferenceException.
            BusinessSystem = bs;
        }
        /// <summary>
        /// The Noah client keeps it as long as the business system stays announced.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease makes the remoting lifetime unlimited, so the proxy is not disconnected
            // after being idle.
            return null;
        }
        /// <summary>
        /// Each call is the business system's answer.
        /// </summary>
        public bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID)
        {
            // Return values and out parameters come straight from the business system without
            // change.
            return BusinessSystem.GetPatientIDsByInfo(PatientInfo, out PatientID);
        }
        public bool Login(out int UserID)
        {
            return BusinessSystem.Login(out UserID);
        }
        public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
        {
            return BusinessSystem.SetPatientIDByInfo(PatientIDs, out PatientID);
        }
    }
}
