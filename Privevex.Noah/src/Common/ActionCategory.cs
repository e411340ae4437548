using System;
using System.Diagnostics.CodeAnalysis;
using Privevex.Noah;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class represents a single Action in a ActionCategory list.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ActionCategory : NoahInformationHolder, IComparable<BusinessAPI.ActionCategory>
    {

		#region Private variables

		/// <summary>
		/// Code and Ear are plain shorts with no range check; any value is stored as given.
		/// </summary>
		private short code;

		private string description;

		private short ear;

		private string iconPath;

		private string name;

		/// <summary>
		/// Owning collection; set externally and not validated, so it may be null for a standalone
		/// category.
		/// </summary>
		private ActionCategories parent;

		#endregion

		#region Public properties
		/// <summary>
		/// Gets the code where this action belongs to.
		/// </summary>
		public short Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

		/// <summary>
		/// Gets the description where this action belongs to.
		/// </summary>
		public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

		/// <summary>
		/// Gets the ear where this action belongs to.
		/// </summary>
		public short Ear
        {
            get { return this.ear; }
            set { this.ear = value; }
        }

		/// <summary>
		/// Gets the icon path where this action belongs to.
		/// </summary>
		public string IconPath
        {
            get { return this.iconPath; }
            set { this.iconPath = value; }
        }

		/// <summary>
		/// Gets the name where this action belongs to.
		/// </summary>
		public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

		/// <summary>
		/// Gets the parent where this action belongs to.
		/// </summary>
		public Common.ActionCategories Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }
		#endregion

		#region Public methods
		/// <summary>
		/// Compare another ActionCategory object for ordering
		/// </summary>
		/// <param name="other">The comparing item</param>
		/// <returns></returns>
		public int CompareTo(BusinessAPI.ActionCategory other)
        {
            // Ordering is by Description using the culture-sensitive string comparison; a null
            // Description on this instance throws, and a null other throws.
            return this.Description.CompareTo(other.Description);
        }
		#endregion

	}
}
