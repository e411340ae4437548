using Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// This class implements filter functionalities for Module
	/// </summary>
    public class ModuleFilter : Privevex.Noah.Common.ModuleFilter
    {
		/// <summary>Constructs a new instance of ModuleFilter class with default value
		/// </summary>
        public ModuleFilter()
        {
        }

		/// <summary>Constructs a new instance of ModuleFilter class with default value
		/// <param name="parent">Parent modules</param>
		/// </summary>
        public ModuleFilter(Modules parent)
        {
            // Ties the filter to a collection so OnFilterUpdate can push the filter back to it.
            SetParent(parent);
        }

		/// <summary>
		/// Resets Module Filter to default
		/// </summary>
		public override void Reset()
        {
			SetCategory(ModuleCategory.AllCategories);
			SetCanShow(DataType.None);
			SetCanMake(DataType.None);
        }

		/// <summary>
		/// Copy current filter to new Module Filter
		/// </summary>
		/// <returns>new Module Filter</returns>
		public ModuleFilter Copy()
		{
			ModuleFilter newFilter = new ModuleFilter();
			
			newFilter.SetCanShow(this.CanShow);
			newFilter.SetCanMake(this.CanMake);
			newFilter.SetCategory(this.Category);
			

			return newFilter;
        }
		
		
		#region module filter properties
		public override Common.DataType CanShow
		{
			get { return base.CanShow;}
			set {
				base.CanShow = value;
			}
		}
		public new ModuleCategory Category
        {
			get { return (ModuleCategory)m_Category;  }
			set {
			m_Category = value;
			}
		}
		#endregion

		#region module filter methods
		/// <summary>Overridden event to notify when filter has changed
		/// </summary>
		/// <returns>nothing</returns>
        public new void OnFilterUpdate()
        {
			m_Parent.SetFilter(this);
        }
		#endregion

    }
}
