// Stands in for the module-management side of Noah (namespace Privevex.Noah.Common.NoahIF): the
// managers, LocalBusiness and running-module types that Module.cs and Modules.cs use.
// They refer to Privevex.Noah's own Module/Modules types, so these files are compiled as source into Privevex.Noah.
// Only the types and members Privevex.Noah calls are here. The stand-in keeps the modules, categories,
// manufacturers and running modules it is given in memory (Managers.NoahManager) and answers from them;
// an instance connected to the Noah client (LocalBusiness of its instance id) answers with the modules
// and running modules of the Noah client, which also launches the modules.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common.NoahIF
{
    /// <summary>Kinds of executables NoahManager resolves.</summary>
    public enum ApplicationTypes { MODULE }

    /// <summary>The access protocols of a module, as codes; converts to Privevex.Noah's Protocol.</summary>
    public struct NoahProtocol
    {
        public const short ALL_MODULES = 0;
        public const short FULL_UI = 1;
        public const short INFO_ONLY = 2;
        public const short NO_UI = 3;

        private readonly short m_Code;
        private NoahProtocol(short code) { m_Code = code; }

        public static explicit operator NoahProtocol(int code) { return new NoahProtocol((short)code); }
        public static implicit operator Common.Protocol(NoahProtocol protocol) { return new Protocol(protocol.m_Code); }
    }

    /// <summary>Constants of the Noah module manager.</summary>
    public static class NOAHConstObj
    {
        public const string ADCFILENAME = "NoahADC.xml";
    }

    /// <summary>Debug logging of the module manager, written through log4net.</summary>
    public class LogManager
    {
        public static readonly LogManager Instance = new LogManager();

        public void LogDebug(Type type, object value, string name)
        {
            log4net.LogManager.GetLogger(type).Debug(name + " = " + (value ?? "null"));
        }
    }

    /// <summary>Reads the version of an executable.</summary>
    public static class VersionSettings
    {
        public static string VersionNumber(string path)
        {
            return File.Exists(path) ? FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty : string.Empty;
        }
    }

    /// <summary>Settings of the running Noah application.</summary>
    public class NoahApplication
    {
        public static readonly NoahApplication Instance = new NoahApplication();

        public bool SystemManagement { get; set; }
        /// <summary>Module codes of the deny and allow groups; an empty group holds every module.</summary>
        public short[] DenyModuleGroup { get; set; }
        public short[] AllowModuleGroup { get; set; }
    }

    /// <summary>A module's reference data as the reference-data service returns it.</summary>
    public class ModuleRecord
    {
        public string name;
        public int[] accessList = new int[0];
        public BusinessAPI.DataTypes canMake;
        public BusinessAPI.DataTypes canShow;
        public short category;
        public string clsid;
        public short code;
        public string helpPath;
        public string imcServer;
        public string installedDate;
        public string logoDLLPath;
        public short manufacturerID;
        public int moduleID;
        public int manufacturerModuleID;
        public string printHandler;
        public string typeName;
        public bool show;
        public int noahVersion;
        public int index;
        public string moduleVersion;
        public string czechName;
        public string filename;
    }

    /// <summary>A module category created through InstanceCreation and registered with AddModuleCategory.</summary>
    public class ModuleCategoryRecord : IModuleCategory
    {
        public short Code { get; set; }
        public string Name { get; set; }
        public Cardinality Cardinality { get; set; }
        public string CzechName { get; set; }

        public void AddModuleCategory()
        {
            Managers.NoahManager.instance.CategoryRecords.RemoveAll(c => c.Code == Code);
            Managers.NoahManager.instance.CategoryRecords.Add(this);
        }
    }

    /// <summary>A manufacturer/module id pair of the messaging proxy.</summary>
    public class ManufacModulIds : IManufacModulIds
    {
        public int ModuleID { get; set; }
    }

    public static class InstanceCreation
    {
        public static object CreateModuleCategory()
        {
            return new ModuleCategoryRecord();
        }
    }

    /// <summary>The module categories as the extended category proxy gives them.</summary>
    public class ModuleCategoryProxy
    {
        public void resetModuleCategories() { }

        public IList<IModuleCategory> getModuleCategories()
        {
            return Managers.NoahManager.instance.CategoryRecords.Cast<IModuleCategory>().ToList();
        }
    }

    /// <summary>Messaging through the proxy connection (another instance).</summary>
    public class MessagingProxy
    {
        public short[] getManufacturerMapping()
        {
            return new short[2];
        }

        public IManufacModulIds[] getModulesByAccess(int[] protocols)
        {
            return Managers.NoahManager.instance.ModuleRecords
                .Where(m => m.moduleAccessList.Any(protocols.Contains))
                .Select(m => (IManufacModulIds)new ManufacModulIds { ModuleID = m.moduleID }).ToArray();
        }

        public BusinessAPI.Manufacturers getManufacturers()
        {
            return Managers.NoahManager.Manufacturers;
        }

        public IModule[] getModules(IManufacModulIds[] ids)
        {
            return Managers.NoahManager.instance.ModuleRecords
                .Where(m => ids.OfType<ManufacModulIds>().Any(id => id.ModuleID == m.moduleID)).ToArray();
        }

        public IRunningModuleDescr[] listRunningModulesOnWS()
        {
            return Managers.NoahManager.instance.Running.ToArray();
        }
    }

    /// <summary>Messaging within this instance.</summary>
    public class MessagingService
    {
        private readonly LocalBusiness m_Business;

        public MessagingService(LocalBusiness business)
        {
            m_Business = business;
        }

        public short[] GetManufacturerMapping(short[] mapping)
        {
            return mapping;
        }

        public List<IRunningModuleDescr> GetRunningModulesByID(int moduleID)
        {
            IEnumerable<IRunningModuleDescr> running = m_Business.Connection == null ? Managers.NoahManager.instance.Running : m_Business.Connection.RunningModules;
            return running.Where(r => r.ModuleID == moduleID).ToList();
        }

        public BusinessAPI.Modules GetModules(Common.DataType canShow, Common.DataType canMake, short category, object parent, short protocol)
        {
            BusinessAPI.communication connection = m_Business.Connection;
            IEnumerable<BusinessAPI.Module> registered = connection == null ? Managers.NoahManager.instance.RegisteredModules
                : (IEnumerable<BusinessAPI.Module>)new BusinessAPI.Modules(m_Business.InstanceID, connection._modules, Managers.NoahManager.ModuleCategories, connection.RunningModules, Managers.NoahManager.Manufacturers, parent);
            BusinessAPI.Modules modules = new BusinessAPI.Modules();
            foreach (BusinessAPI.Module module in registered)
                if (category == 0 || module.Category == null || module.Category.Code == category)
                    modules.Add(module);
            return modules;
        }

        /// <summary>Starts the module through the Noah client; returns the running module's id.</summary>
        public int LaunchModule(int moduleID, string arguments)
        {
            return m_Business.Connection.LaunchModule(moduleID, arguments);
        }
    }

    /// <summary>Reference data within this instance.</summary>
    public class ReferenceData
    {
        public ModuleRecord GetModule(short manufacturerID, short moduleCode)
        {
            return Managers.NoahManager.instance.ModuleReferences
                .FirstOrDefault(m => m.manufacturerID == manufacturerID && m.code == moduleCode);
        }
    }

    /// <summary>Reference data through the proxy connection.</summary>
    public class ReferenceDataProxy
    {
        public IList<IModuleCategory> getModuleCategories()
        {
            return new ModuleCategoryProxy().getModuleCategories();
        }
    }

    /// <summary>The business services of one Noah instance.</summary>
    public class LocalBusiness
    {
        public LocalBusiness(int instanceID)
        {
            InstanceID = instanceID;
        }

        public int InstanceID { get; private set; }
        public MessagingProxy MessagingProxy { get { return new MessagingProxy(); } }
        public MessagingService MessagingServiceInstance { get { return new MessagingService(this); } }

        /// <summary>The instance's connection to the Noah client, or null.</summary>
        internal BusinessAPI.communication Connection
        {
            get
            {
                BusinessAPI.communication connection;
                lock (Managers.NoahManager.instance.Connections)
                    return Managers.NoahManager.instance.Connections.TryGetValue(InstanceID, out connection) ? connection : null;
            }
        }
        public ReferenceData ReferenceDataInstance { get { return new ReferenceData(); } }
        public ReferenceDataProxy ReferenceDataProxy { get { return new ReferenceDataProxy(); } }
    }

    /// <summary>An action of Noah's own format, launched in the module that made it.</summary>
    public class NOAHActionLite
    {
        public BusinessAPI.Action Action { get; private set; }

        public static explicit operator NOAHActionLite(BusinessAPI.Action action)
        {
            return new NOAHActionLite { Action = action };
        }

        public static void DoAction(BusinessAPI.Module module, NOAHActionLite action, string cmdLineArg)
        {
            Managers.NoahManager.Launch(module, ("/ACTION:" + action.Action.ID + " " + cmdLineArg).Trim());
        }

        public static void DoPrintAction(BusinessAPI.Module module, NOAHActionLite action)
        {
            Managers.NoahManager.Launch(module, "/PRINT:" + action.Action.ID);
        }

        public static void DoPrintActionGroup(BusinessAPI.Module module, NOAHActionLite action)
        {
            Managers.NoahManager.Launch(module, "/PRINTGROUP:" + action.Action.ID);
        }
    }

    /// <summary>An action that holds a file, opened through the ADC file of the module.</summary>
    public class ActionFileLite
    {
        public BusinessAPI.Action Action { get; private set; }

        public static explicit operator ActionFileLite(BusinessAPI.Action action)
        {
            return new ActionFileLite { Action = action };
        }
    }

    public static class ActionFile
    {
        public static void DoAction(string adcPath, BusinessAPI.Module module, ActionFileLite action, string cmdLineArg)
        {
            Managers.NoahManager.Launch(module, ("/ADC:\"" + adcPath + "\" /ACTION:" + action.Action.ID + " " + cmdLineArg).Trim());
        }

        public static void DoPrintAction(string adcPath, BusinessAPI.Module module, ActionFileLite action)
        {
            Managers.NoahManager.Launch(module, "/ADC:\"" + adcPath + "\" /PRINT:" + action.Action.ID);
        }
    }
}

namespace Privevex.Noah.Managers
{
    using Privevex.Noah.Common.NoahIF;

    /// <summary>The session of the module manager.</summary>
    public class SessionObject
    {
        public LocalBusiness LocalBusinessInstance { get; set; }
    }

    /// <summary>
    /// The Noah module manager of this process, with what it has been given: modules, categories,
    /// manufacturers and running modules.
    /// </summary>
    public class NoahManager
    {
        public static readonly NoahManager instance = new NoahManager();

        internal readonly List<IModule> ModuleRecords = new List<IModule>();
        internal readonly List<ModuleRecord> ModuleReferences = new List<ModuleRecord>();
        internal readonly List<BusinessAPI.Module> RegisteredModules = new List<BusinessAPI.Module>();
        internal readonly List<ModuleCategoryRecord> CategoryRecords = new List<ModuleCategoryRecord>();
        internal readonly List<IRunningModuleDescr> Running = new List<IRunningModuleDescr>();
        // The instances connected to the Noah client, by instance id.
        internal readonly Dictionary<int, BusinessAPI.communication> Connections = new Dictionary<int, BusinessAPI.communication>();
        private readonly SessionObject m_Session = new SessionObject { LocalBusinessInstance = new LocalBusiness(0) };

        /// <summary>
        /// An instance connected to the Noah client; it becomes the session's instance.
        /// </summary>
        internal void Connect(BusinessAPI.communication connection)
        {
            lock (Connections)
                Connections[connection.InstanceID] = connection;
            m_Session.LocalBusinessInstance = new LocalBusiness(connection.InstanceID);
        }

        internal void Disconnect(int instanceID)
        {
            lock (Connections)
                Connections.Remove(instanceID);
        }

        /// <summary>
        /// Starts the module with the arguments: through the Noah client when the module's
        /// instance is connected, else as a process of its own.
        /// </summary>
        internal static void Launch(BusinessAPI.Module module, string arguments)
        {
            LocalBusiness business = new LocalBusiness(module.InstanceID);
            if (business.Connection != null)
                business.MessagingServiceInstance.LaunchModule(module.ModuleID, arguments);
            else
                Process.Start(module.Path, arguments);
        }

        public static bool IsProxyManager { get; set; }
        public static LocalBusiness ConnToInstance { get; set; }
        public static BusinessAPI.Manufacturers Manufacturers { get; set; }
        public static BusinessAPI.ModuleCategories ModuleCategories { get; set; }

        public SessionObject getSessionObject()
        {
            return m_Session;
        }

        public static string GetCurrentApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetUserFolderPath()
        {
            return string.Empty;
        }

        /// <summary>The file name when the executable is in the application folder, else null.</summary>
        public static string GetExeFileName(string fileName, ApplicationTypes type)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            return File.Exists(Path.Combine(GetCurrentApplicationPath(), fileName)) ? fileName : null;
        }

        public static bool ModulesInGroup(short code, short[] group)
        {
            return group == null || group.Length == 0 || Array.IndexOf(group, code) >= 0;
        }

        public static System.Windows.Forms.DialogResult ShowMessageBox(string text, string caption,
            System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
