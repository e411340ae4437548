using Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// This class implements filter functionalities for Module
	/// </summary>
    public class ModuleFilter : Privevex.Noah.Common.ModuleFilter
    {
		private Common.DataType m_CanMake;

		/// <summary>
		/// The data types the module should be able to make.
		/// </summary>
		public Common.DataType CanMake
		{
			get { return m_CanMake; }
			set { m_CanMake = value; }
		}

		internal void SetParent(Modules parent) { Parent = parent; }
		internal void SetCategory(Common.ModuleCategory category) { base.Category = category; }
		internal void SetCanShow(Common.DataType dataType) { base.CanShow = dataType; }
		internal void SetCanMake(Common.DataType dataType) { m_CanMake = dataType; }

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
			get { return (ModuleCategory)base.Category;  }
			set {
			base.Category = value;
			}
		}
		#endregion

		#region module filter methods
		/// <summary>Overridden event to notify when filter has changed
		/// </summary>
		/// <returns>nothing</returns>
        public new void OnFilterUpdate()
        {
			Parent.Filter = this; Parent.setFilter();
        }
		#endregion

    }
}
