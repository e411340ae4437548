using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common

{
    /// <summary>
    /// Filter applied by a Modules collection; Category, Protocol and CanShow select which modules
    /// the collection exposes.
    /// </summary>
    public class ModuleFilter
    {
        private DataType m_CanShow;
        private ModuleCategory m_ModuleCategory;
        private Modules m_Parent;

        public ModuleFilter() { }

        /// <summary>
        /// Resetting the filter to default values
        /// </summary>
        public virtual void Reset() { }

        public virtual ModuleCategory Category
        {
            get { return m_ModuleCategory; }
            set { m_ModuleCategory = value; }
        }

        public Modules Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public Protocol Protocol { get; set; }

        /// <summary>
        /// Description:
        /// This property specified the data types the module should be able to show
        /// </summary>
        public virtual DataType CanShow
        {
            get { return m_CanShow; }
            set { m_CanShow = value; }
        }
    }
}
