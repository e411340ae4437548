/*
 * Extends System.Diagnostics.Process with two integer values, ModuleID and ModuleCategory, each a
 * get/set over its own private field that starts at 0, and leaves the base Process behaviour
 * unchanged.
 */
namespace Privevex.Noah.BusinessAPI
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    internal class NoahProcess : Process
    {
        private int m_ModuleID;
        private int m_ModuleCategory;
        public int ModuleID { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ModuleID; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ModuleID = value; } }

        public int ModuleCategory { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_ModuleCategory; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_ModuleCategory = value; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahProcess()
        {
        }
    }

}
