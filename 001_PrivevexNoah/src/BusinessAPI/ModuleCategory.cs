using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Represents a category of Module
	/// This is Used to categorize Users
	/// </summary>
    public class ModuleCategory : Privevex.Noah.Common.ModuleCategory
    {
		/// <summary>
		/// Parent is accepted but not stored.
		/// </summary>
		public ModuleCategory(short Code, string Name, int Cardinalitet, ModuleCategories Parent)
		{
			base.Code = Code;
			base.Name = Name;
			base.Cardinality = Cardinalitet;
		}
		/// <summary>
		/// Looks the code up in the global category list; that list must already contain the code.
		/// </summary>
		public ModuleCategory(short Code)
		{
			ModuleCategories modulecategories = Managers.NoahManager.ModuleCategories;
			IModuleCategory interfaceModCat = modulecategories.ModuleCategoriesList[Code];
			base.Code = interfaceModCat.Code;
			base.Name = interfaceModCat.Name;
			base.Cardinality = (int)interfaceModCat.Cardinality;
        }

    }
}
