using System;
using System.Collections.Generic;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// One running instance of a Noah module.
	/// </summary>
	public class RunningModule
	{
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
	}
}
