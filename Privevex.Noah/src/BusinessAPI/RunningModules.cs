using System;
using System.Collections.Generic;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// One running instance of a Noah module.
	/// </summary>
	public class RunningModule
	{
		internal RunningModule(Privevex.Noah.ClientIF.IRunningModuleDescr descr)
		{
			ModuleID = descr.ModuleID;
			RunningModuleID = descr.RunningModuleID;
			IsStillAlive = true;
		}

		internal RunningModule(int moduleID, int runningModuleID)
		{
			ModuleID = moduleID;
			RunningModuleID = runningModuleID;
			IsStillAlive = true;
		}

		public int RunningModuleID { get; internal set; }
		public int ModuleID { get; internal set; }
		public bool ModuleHaveNoahDocument { get; internal set; }
		public int NoahDocumentID { get; internal set; }
		public object ClientState { get; internal set; }
		public Patient Patient { get; internal set; }
		public User User { get; internal set; }
		public object AppInfo { get; internal set; }
		internal bool IsStillAlive { get; set; }
		/// <summary>The running module whose closure this one has been told of.</summary>
		internal RunningModule ClosureInformation { get; private set; }

		internal void AddClosureInformation(RunningModule closing)
		{
			ClosureInformation = closing;
		}
	}

	/// <summary>
	/// The running instances of one module, or of all modules for BusinessAPI.RunningModules.
	/// </summary>
	public class RunningModules : List<RunningModule>
	{
		private int m_InstanceID;
		private object m_Parent;

		internal RunningModules(int InstanceID, IList<RunningModule> list, object parent)
			: base(list)
		{
			m_InstanceID = InstanceID;
			m_Parent = parent;
		}

		internal RunningModules(int InstanceID, IList<Privevex.Noah.ClientIF.IRunningModuleDescr> list, object parent)
			: this(InstanceID, new List<Privevex.Noah.ClientIF.IRunningModuleDescr>(list).ConvertAll(d => new RunningModule(d)), parent)
		{
		}
	}
}
