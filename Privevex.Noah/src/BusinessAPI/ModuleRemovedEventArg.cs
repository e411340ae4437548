using System;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Class for module removed event argument
	/// </summary>
	public class ModuleRemovedEventArg : EventArgs
	{
		private Module m_Module;

		#region methods
		/// <summary>
        /// constructor of ModuleRemovedEventArg class with Module as parameter
        /// </summary>
		/// <param name="module">module</param>
		public ModuleRemovedEventArg(Module module) : base()
        {
			RemovedModule = module;
        }
		#endregion

		#region public properties
		/// <summary>
		/// Gets/Sets Removed module
		/// </summary>
		/// <value>Module</value>
		public Module RemovedModule
		{
			get { return m_Module; }
			internal set { m_Module = value; }
		}

		#endregion
	}
}
