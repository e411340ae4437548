// Stands in for Noah's Privevex.Noah.ClientIF assembly, its module part: the module list, the running
// modules and their launch and close, with the records passed across (the business API's modules).
using System;
using System.Collections.Generic;

namespace Privevex.Noah.ClientIF
{
    public partial interface INoahClient
    {
        IList<IModule> GetModules();
        IList<IRunningModuleDescr> GetRunningModules();
        /// <summary>
        /// Starts the module's program with the arguments; returns the running module's id.
        /// </summary>
        int LaunchModule(int ModuleID, string Arguments);
        /// <summary>
        /// Asks the running module to close.
        /// </summary>
        void CloseModule(int ModuleID, int RunningModuleID);
    }

    /// <summary>
    /// A module event: the module, and the running module when one connected or disconnected.
    /// </summary>
    [Serializable]
    public class NCModuleEventArgs : NCEventArgs
    {
        public NCModuleEventArgs(NCEventType EventType, int ModuleID, int RunningModuleID)
            : base(EventType)
        {
            this.ModuleID = ModuleID;
            this.RunningModuleID = RunningModuleID;
        }
        public int ModuleID { get; set; }
        public int RunningModuleID { get; set; }
    }

    /// <summary>
    /// A registered module; filename is the path of its program.
    /// </summary>
    [Serializable]
    public class ModuleData : IModule
    {
        public int[] moduleAccessList { get; set; } = new int[0];
        public short moduleCategory { get; set; }
        public string filename { get; set; }
        public int manufacturerID { get; set; }
        public string typeName { get; set; }
        public short moduleCode { get; set; }
        public string helpPath { get; set; }
        public string imcServer { get; set; }
        public DateTime installedDate { get; set; }
        public string logoDLLPath { get; set; }
        public int moduleID { get; set; }
        public int manufacturerModuleID { get; set; }
        public string moduleName { get; set; }
        public string printHandler { get; set; }
        public bool show { get; set; }
        public int noahVersion { get; set; }
        public string moduleVersion { get; set; }
        public IDataDescr[] moduleCanMake { get; set; } = new IDataDescr[0];
        public IDataDescr[] moduleCanShow { get; set; } = new IDataDescr[0];
    }

    [Serializable]
    public class DataDescr : IDataDescr
    {
        public short Code { get; set; }
        public short Format { get; set; }
        public short FormatExt { get; set; }
    }

    [Serializable]
    public class RunningModuleDescr : IRunningModuleDescr
    {
        public int ModuleID { get; set; }
        public int RunningModuleID { get; set; }
    }

    [Serializable]
    public class ManufactureData : IManufacture
    {
        public short Code { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class ModuleAliasData : IModuleAlias
    {
        public long ModuleID { get; set; }
        public long CanReplaceModuleID { get; set; }
    }

    [Serializable]
    public class ModuleCategoryData : IModuleCategory
    {
        public short Code { get; set; }
        public string Name { get; set; }
        public Cardinality Cardinality { get; set; }
        public string CzechName { get; set; }

        /// <summary>
        /// A category the Noah client sends is already registered there.
        /// </summary>
        public void AddModuleCategory()
        {
            throw new NotSupportedException("The category is registered at the Noah client.");
        }
    }
}
