/*
 * Wraps the category records of a Noah client instance as ModuleCategory objects in the base list,
 * looked up by position or by category code. The same records are kept in a dictionary keyed by
 * code; the ModuleCategory(short) constructor reads that dictionary from the manager's collection,
 * so it must be filled before that constructor is used.
 */
using System;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.Common.NoahIF;
using Privevex.Noah.Common32;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Encapsulates a collection of Module Categories as an object
	/// </summary>
	public class ModuleCategories : Privevex.Noah.Common.ModuleCategories
	{
		#region member variables

		// Instance scope of object
		private int m_InstanceID;
		// The interface categories by code.
		internal Dictionary<short, IModuleCategory> ModuleCategoriesList = new Dictionary<short, IModuleCategory>();

		#endregion

		/// <summary>
		/// Gives an empty collection for instance 0.
		/// </summary>
		public ModuleCategories()
			: this(0, new List<IModuleCategory>())
		{
		}

		internal ModuleCategoryProxy ExtendedModuleCategoryProxy
		{
			// Each read creates a new proxy, so nothing is kept between calls.
			get { return new ModuleCategoryProxy(); }
		}

		/// <summary>
		/// The position of the category with the given code, or -1.
		/// </summary>
		public int IndexOf(int code)
		{
			// Linear scan that returns the first match, so with duplicate codes the earlier
			// category wins.
			for (int i = 0; i < Count; i++)
				if (Item(i).Code == code)
					return i;
			return -1;
		}

		internal ModuleCategories(int InstanceID, IList<IModuleCategory> list)
		{
			m_InstanceID = InstanceID;
			for(int i = 0; i < list.Count; i++)
			{
				IModuleCategory interfaceModCat = list[i];
				ModuleCategory moduleCategory = new ModuleCategory(interfaceModCat.Code, interfaceModCat.Name, (int) interfaceModCat.Cardinality, this);
				moduleCategory.CzechName = interfaceModCat.CzechName;
				// A repeated code overwrites the dictionary entry with the later record, but both
				// categories are still added to the list.
				ModuleCategoriesList[interfaceModCat.Code] = interfaceModCat;
				base.Add(moduleCategory);
			}
		}

		#region module categories properties


		public override int Count
		{
			get { return base.Count; }
		}

		public ModuleCategory Item(int Index)
		{
			ModuleCategory retVal;
			if(Index >= 0 && Index < base.Count)
				retVal = (ModuleCategory) base._innerArray[Index];
			else
			{
				// An index outside 0 to Count-1 throws rather than returning null; for example,
				// Item(3) on three categories fails.
				throw new IndexOutOfRangeException("Index: " + Index + ", Count: " + Count);
			}

			return retVal;
		}

		#endregion
	}
}
