using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Privevex.Noah.Common;
using Privevex.Noah.Common.NoahIF;
using System.Resources;
using Privevex.Noah.Common.Data;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Specifies the scope of Module
	/// </summary>
	/// <remarks>A Module can be functional as a full application or it could be just a component that looks like an option to the user.For a module to be discovered by the business API, the module should be registered in the business API.For this, the module should be registered in the Registry entry: HKLM\\Software\\Privevex\\Noah\\Modules
	///The registered key should have the Noah System install folder as its (Default) value. The listed XML file contains the module attribute values and it also lists the DLL implementing the Module.By default, Noah System Manager registers all the standard modules in the system namespace in the Registry and they will be automatically available to any extension module developed with this framework.
	/// </remarks>
	public class Module : Privevex.Noah.Common.Module
	{
		#region member variables
		private Modules m_Parent;
		private int m_RunningInstances;
		private int m_InstanceID;
		internal List<NoahProcess> m_RunningMods = new List<NoahProcess>();
		internal List<RunningModule> m_RunningModules = new List<RunningModule>();
		// The module's record at the Noah client and its Czech name, when it was read from there.
		internal Privevex.Noah.ClientIF.IModule m_Module;
		private string m_CzechName;
		#endregion
		/// <summary>
		/// Builds a module from values already fetched by the caller; subModules and parent are
		/// cast directly, so they must be of the collection types or null.
		/// </summary>
		public Module(int InstanceID, DataTypes canMake, DataTypes canShow, ModuleCategory category, string  clsid, short code, string helpPath, string imcServer, DateTime installedDate, string logoDLLPath, Manufacturer manufacturer, int moduleId, int manufacturerModuleID, string  name, string  path, string  printHandler, string  progID, Protocols  protocols, bool  show, object subModules, NoahVersionType noahVersionType, object parent, int index, string moduleVersionNo, RunningModules runningModules)
		{
			m_Parent = null;
			m_RunningInstances = 0;
			m_InstanceID = InstanceID;
			CanMake = canMake;
			CanShow = canShow;
			Category = category;
			CLSID = clsid;
			Code = code;
			HelpPath = helpPath;
			IMCServer = imcServer;
			RegistrationDate = installedDate;
			LogoDLLPath = logoDLLPath;
			Manufacturer = manufacturer;
			ModuleID = moduleId;
			ManufacturerModuleID = manufacturerModuleID;
			Name = name;
			Path = path;
			PrintHandler = printHandler;
			ProgID = progID;
			Protocols = protocols;
			Show = show;
			// A null subModules passes through the cast as null; any other type throws
			// InvalidCastException.
			subModules = (Privevex.Noah.Common.Modules)subModules;
			NoahVersionType = noahVersionType;
			Parent = (Modules)parent;
			Index = index;
			ModuleVersionNo = moduleVersionNo;
		}
		/// <summary>
		/// Loads the module's reference data by manufacturer and module code, going through the
		/// proxy connection when this process is a proxy manager.
		/// </summary>
		public Module(int InstanceID, short ManufacturerID, short ModuleID)
		{
			this.m_InstanceID = InstanceID;
			LocalBusiness myLocalBusiness = new LocalBusiness(InstanceID);
			short[] manufacturerMapping;

			if (Managers.NoahManager.IsProxyManager)
			{
				//Get the status about other instances to persist through CORBA
				myLocalBusiness = Managers.NoahManager.ConnToInstance;
				// In proxy mode the mapping array is fetched first and then overwritten with the
				// requested codes, so it must have at least two elements.
				manufacturerMapping = myLocalBusiness.MessagingProxy.getManufacturerMapping();
				manufacturerMapping[0] = ManufacturerID;
				manufacturerMapping[1] = ModuleID;
			}
			else
				manufacturerMapping = myLocalBusiness.MessagingServiceInstance.GetManufacturerMapping(new short[] { ManufacturerID, ModuleID });

			LogManager.Instance.LogDebug(this.GetType(), manufacturerMapping, "manufacturerMapping");
			LogManager.Instance.LogDebug(this.GetType(), myLocalBusiness.MessagingServiceInstance, "myLocalBusiness.MessagingServiceInstance");
			LogManager.Instance.LogDebug(this.GetType(), myLocalBusiness.ReferenceDataInstance, "myLocalBusiness.ReferenceDataInstance");
			LogManager.Instance.LogDebug(this.GetType(), manufacturerMapping[0], "manufacturerMapping[0]");
			LogManager.Instance.LogDebug(this.GetType(), manufacturerMapping[1], "manufacturerMapping[1]");
			var module = myLocalBusiness.ReferenceDataInstance.GetModule(manufacturerMapping[0], manufacturerMapping[1]);
			// GetModule is assumed to return a record; a null result fails here with
			// NullReferenceException.
			LogManager.Instance.LogDebug(this.GetType(), module.name, "GetModule");
			Protocols = new Protocols();

			// Each access-list entry is cast to NoahProtocol with no range check, so unknown codes
			// become unnamed enum values.
			foreach (int i in module.accessList)
				Protocols.Add((NoahProtocol)i);

			CanMake = (DataTypes) module.canMake;
			CanShow = (DataTypes) module.canShow;
			Category = new ModuleCategory(module.category);
			CLSID = module.clsid;
			Code = module.code;
			HelpPath = module.helpPath;
			IMCServer = module.imcServer;
			
			// When the stored date is null InstalledDate keeps its default; an unparsable date is
			// replaced by the current time.
			if (module.installedDate != null)
			{
				DateTime result;
				if (DateTime.TryParse(module.installedDate, out result))
					RegistrationDate = result;
				else
					RegistrationDate = DateTime.Now;
			}

			LogoDLLPath = module.logoDLLPath;
			// The manufacturer name is taken from the global manufacturer list, so that list must
			// already hold module.manufacturerID.
			Manufacturer = new Manufacturer(InstanceID, Managers.NoahManager.Manufacturers.Item(module.manufacturerID).Name, module.manufacturerID);
			this.ModuleID = module.moduleID;
			ManufacturerModuleID = module.manufacturerModuleID;
			Name = module.name;
			Path = Managers.NoahManager.GetExeFileName(module.filename, ApplicationTypes.MODULE);
			PrintHandler = module.printHandler;
			ProgID = module.typeName;
			Show = module.show;
			NoahVersionType = (NoahVersionType)module.noahVersion;
			Index = module.index;
			ModuleVersionNo = module.moduleVersion;
			m_CzechName = module.czechName;
		}

		/// <summary>
		/// Leaves every module field at its default; used where properties are set afterwards.
		/// </summary>
		public Module()
		{
			m_Parent = null;
			m_RunningInstances = 0;
		}

		/// <summary>
		/// True in a remote (terminal server) session, where Noah windows are not shown.
		/// </summary>
		public static bool RemoteAccessMode
		{
			get { return SystemInformation.TerminalServerSession; }
		}

		/// <summary>
		/// True when the module has the given access protocol.
		/// </summary>
		internal bool CompatibleWithActiveProtocols(Protocol protocol)
		{
			for (int i = 0; Protocols != null && i < Protocols.Count; i++)
				if (Protocols[i] != null && Protocols[i].Number == protocol.Number)
					return true;
			return false;
		}

		/// <summary>
		/// The records of the other modules of the parent collection that share this module's category.
		/// </summary>
		internal IList<Privevex.Noah.ClientIF.IModule> CompatibleModules
		{
			get
			{
				List<Privevex.Noah.ClientIF.IModule> list = new List<Privevex.Noah.ClientIF.IModule>();
				for (int i = 0; m_Parent != null && i < m_Parent.Count; i++)
				{
					Module module = m_Parent.Item(i);
					if (module != this && module.m_Module != null && module.Category != null && Category != null && module.Category.Code == Category.Code)
						list.Add(module.m_Module);
				}
				return list;
			}
		}

		/// <summary>
		/// The Noah client instance the module was read through.
		/// </summary>
		internal int InstanceID
		{
			get { return m_InstanceID; }
		}

		public string ModuleName
		{
			get { return Name; }
		}

		public string ModuleVersion
		{
			get { return ModuleVersionNo; }
		}

		/// <summary>
		/// The part of the version after its first dot, or empty.
		/// </summary>
		public string ModuleVersionMinor
		{
			get
			{
				string version = ModuleVersionNo ?? string.Empty;
				int dot = version.IndexOf('.');
				return dot < 0 ? string.Empty : version.Substring(dot + 1);
			}
		}

		/// <summary>
		/// The time of the last action the module saved.
		/// </summary>
		public DateTime? LastUpdatedAction { get; set; }

		#region module properties

		public Modules Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		public int RunningInstances
		{
			get { return m_RunningInstances; }
			internal set { m_RunningInstances = value; }
		}

		public RunningModules RunningModules
		{
			get
			{
				// With no backing module record an empty running-module list is returned rather
				// than querying the service.
				if (this.m_Module == null) return new RunningModules(this.m_InstanceID, new List<RunningModule>(), this);

				//Create a local variable for my local business object
				LocalBusiness myLocalBusiness = new LocalBusiness(this.m_InstanceID);

				//If the local object is using the proxy then continue
				if (Managers.NoahManager.IsProxyManager)
				{
					// In proxy mode running modules come from the locally tracked list, not from
					// the messaging service.
					return GetRunningModulesFromList();
				}

				return new RunningModules(this.m_InstanceID, myLocalBusiness.MessagingServiceInstance.GetRunningModulesByID(this.m_Module.moduleID), this);
			}
		}

		/// <summary>
		/// Filters the tracked running modules down to those whose ModuleID matches this module's
		/// record.
		/// </summary>
		private RunningModules GetRunningModulesFromList()
		{
			List<RunningModule> list = new List<RunningModule>();

			foreach (RunningModule item in this.m_RunningModules)
				if (item.ModuleID == this.m_Module.moduleID)
					list.Add(item);

			return new RunningModules(m_InstanceID, list, this);
		}

		/// <summary>
		/// Returns an empty string when no executable name can be resolved; otherwise reads the
		/// file version from the application path joined with the executable name.
		/// </summary>
		public string ModuleVersionNumber
		{
			get
			{
				string currentApplicationPath = Managers.NoahManager.GetCurrentApplicationPath();
				string exeFileName = Managers.NoahManager.GetExeFileName(this.Path, ApplicationTypes.MODULE);

				if (exeFileName == null)
					return string.Empty;

				return VersionSettings.VersionNumber(currentApplicationPath + exeFileName);
			}
		}

		#endregion

		/// <summary>
		/// Close RunningModule ID close all running modules in NOAH with moduleID
		/// </summary>
		/// <param name="runningModuleHandle">RunningModule ID</param>
		/// <param name="moduleID">module ID</param>
		/// <returns>nothing</returns>
        public void CloseModule(int moduleID, int runningModuleHandle)
        {
            // Without a parent collection there is nowhere to raise the close event, so the call
            // does nothing.
            if (this.m_Parent == null)
                return;

            // Iterates over a copy because the close handlers may remove entries from
            // m_RunningModules.
            foreach (RunningModule runningModule in m_RunningModules.ToArray())
            {
                if (runningModule.RunningModuleID != runningModuleHandle)
                    continue;

                // The grandparent collection, when it is a Modules, is notified first so its
                // listeners see the close before the direct parent.
                Modules grandParent = m_Parent.Parent as Modules;
                if (grandParent != null)
                    grandParent.OnCloseModule(runningModule);

                m_Parent.OnCloseModule(runningModule);
            }
        }

		/// <summary>
		/// This function launches the module with Action
		/// </summary>
		/// <param name="action">Action</param>
		/// <returns>nothing</returns>
		public void LaunchWithAction(Action action, string customCmdLineArg = null)
		{
			LaunchModule4(action, customCmdLineArg);
		}

		/// <summary>
		/// This function launches the print module with Action.
		/// </summary>
		/// <param name="action">Action</param>
		/// <returns>nothing</returns>
		public void LaunchWithPrintAction(Action action)
		{
			// Action types other than the three handled here are ignored without error.
			if (action.ActionType == ActionType.NOAH)
				LaunchModulePrintActiveSingleDoc(action);
			else if (action.ActionType == ActionType.NOAH_OTHER_FILE || action.ActionType == ActionType.OTHER_FILE)
				PrintAction(action);
		}

		/// <summary>
		/// Function to print all the actions in a group, this can be applicable
		/// to actions of type NOAHAction
		/// </summary>
		/// <param name="action">Action</param>
		/// <returns>nothing</returns>
		public void LaunchWithPrintActionGroup(Action action)
		{
			if (action.ActionType == ActionType.NOAH)
				PrintActionGroup(action);
			else if (action.ActionType == ActionType.NOAH_OTHER_FILE || action.ActionType == ActionType.OTHER_FILE)
				PrintAction(action);
		}
		/// <summary>
		/// Asks the parent to close every tracked instance of this module; a copy is iterated
		/// because handlers may change the list.
		/// </summary>
		public void SafeToClose() 
		{
			if (this.m_Parent == null)
				return;

			foreach (RunningModule runningModule in m_RunningModules.ToArray())
				m_Parent.OnCloseModule(runningModule);
		}

		/// <summary>
		/// Closes only the instance whose handle matches; moduleID is not used for matching.
		/// </summary>
		public void SafeToCloseEx(int moduleID, int runningModuleHandle)
		{
			if (this.m_Parent == null)
				return;

			foreach (RunningModule runningModule in m_RunningModules.ToArray())
			{
				if (runningModule.RunningModuleID == runningModuleHandle)
					m_Parent.OnCloseModule(runningModule);
			}
		}

		#region methods

		/// <summary>
		/// Find ADC path
		/// </summary>
		/// <returns></returns>
		private static string GetADCPath()
        {
            // Falls back to the application folder when no user folder is configured, then appends
            // the fixed ADC file name.
            string ADCPath = Managers.NoahManager.GetUserFolderPath();
            if (ADCPath.Length == 0)
                ADCPath = Managers.NoahManager.GetCurrentApplicationPath();
            
            return ADCPath + NOAHConstObj.ADCFILENAME;
        }
		/// <summary>
		/// This method launches a single module
		/// </summary>
		/// <param name="action">Action</param>
		private void LaunchModuleActiveSingleDoc(Action action)
		{
			if (action.ActionType == ActionType.NOAH)
				NOAHActionLite.DoAction(this, (NOAHActionLite) action, "");
			else
                ActionFile.DoAction(GetADCPath(), this, (ActionFileLite)action, "");
		}

		/// <summary>
		/// This method launches print module with single doc
		/// </summary>
		/// <param name="action">Action</param>
		private void LaunchModulePrintActiveSingleDoc(Action action)
		{
			if (action.ActionType == ActionType.NOAH)
				NOAHActionLite.DoPrintAction(this, (NOAHActionLite) action);
			else
                 ActionFile.DoPrintAction(GetADCPath(), this, (ActionFileLite)action);
		}

		/// <summary>
		/// This method launches the module
		/// </summary>
		/// <param name="action">Action</param>
		private void LaunchModule4(Action action, string customCmdLineArg)
		{
			if (action.ActionType == ActionType.NOAH)
			{
                NOAHActionLite.DoAction(this, (NOAHActionLite)action, customCmdLineArg);
			}
			else
			{
                // Unlike the other launchers, unknown action types are skipped here instead of
                // being treated as file actions.
                if (action.ActionType == ActionType.NOAH_OTHER_FILE || action.ActionType == ActionType.OTHER_FILE)
                 ActionFile.DoAction(GetADCPath(), this, (ActionFileLite)action, customCmdLineArg);
			}
		}

		/// <summary>
		/// This method prints an action
		/// </summary>
		/// <param name="action">Action</param>
		private void PrintAction(Action action)
		{
			if (action.ActionType == ActionType.NOAH)
				NOAHActionLite.DoPrintAction(this, (NOAHActionLite) action);
			else
                ActionFile.DoPrintAction(GetADCPath(), this, (ActionFileLite)action);
		}

		/// <summary>
		/// This method prints a group of actions
		/// </summary>
		/// <param name="action">Action</param>
		private void PrintActionGroup(Action action)
		{
			if (action.ActionType == ActionType.NOAH)
				NOAHActionLite.DoPrintActionGroup(this, (NOAHActionLite) action);
			else
                ActionFile.DoPrintAction(GetADCPath(), this, (ActionFileLite)action);
		}

		/// <summary>
		/// Updates the existing entry with the same handle in place so other holders of that object
		/// see the new state; otherwise appends.
		/// </summary>
		internal void AddModuleToListOfRunningModules(RunningModule runningModule)
		{
			foreach (RunningModule item in this.m_RunningModules)
			{
				if (item.RunningModuleID == runningModule.RunningModuleID)
				{
					item.ModuleHaveNoahDocument = runningModule.ModuleHaveNoahDocument;
					item.NoahDocumentID = runningModule.NoahDocumentID;
					item.ClientState = runningModule.ClientState;
					item.Patient = runningModule.Patient;
					item.User = runningModule.User;

					// Make sure the reference to the AppInfo is not lost
					runningModule.AppInfo = item.AppInfo;
					return;
				}
			}

			this.m_RunningModules.Add(runningModule);
		}
		#endregion
	}
}
