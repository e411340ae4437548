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
		/// The category that stands for all categories in a filter.
		/// </summary>
		public static readonly ModuleCategory AllCategories = new ModuleCategory(0, "All", 0, null);

		public string CzechName { get; set; }

		/// <summary>
		/// Parent is accepted but not stored.
		/// </summary>
		public ModuleCategory(short Code, string Name, int Cardinalitet, ModuleCategories Parent)
		{
			base.Code = Code;
			base.Name = Name;
			base.Cardinalitet = Cardinalitet;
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
			base.Cardinalitet = (int)interfaceModCat.Cardinality;
        }

    }
}
