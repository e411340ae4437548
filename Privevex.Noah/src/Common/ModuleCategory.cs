using System;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Category of modules; Cardinalitet caps how many modules the group may hold, and Parent links
    /// it back to its owning ModuleCategories collection.
    /// </summary>
    public class ModuleCategory : NoahInformationHolder, IComparable<Privevex.Noah.BusinessAPI.ModuleCategory>
    {
        private string m_Name;
        private Int32 m_Cardinalitet;
        private Int16 m_Code;

        public ModuleCategory() { }

        /// <summary>
        /// The clone constructor copies no fields from the source, so the new instance starts with
        /// default Code, Name and Cardinalitet.
        /// </summary>
        public ModuleCategory(ModuleCategory clone) { }

		public Int16 Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Description:
        /// This property is the number of modules possible in a group (i.e. lab Todays Result can only hold 10 lab results)
        /// </summary>
        public Int32 Cardinalitet
        {
            get { return m_Cardinalitet; }
            set { m_Cardinalitet = value; }
        }

        public ModuleCategories Parent { get; set; }

        /// <summary>
        /// Returns 0 for every argument, so any sort by this comparison treats all categories as
        /// equal and leaves their order unchanged.
        /// </summary>
        public int CompareTo(Privevex.Noah.BusinessAPI.ModuleCategory other) { return 0; }
    }
}
