using Privevex;
using Privevex.Noah;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class contains a collection of ActionConverter objects and has all the properties and methods identical to 
    /// NoahCollectionClass class.
    /// </summary>
    public abstract class ActionConverters : NoahCollectionClass<BusinessAPI.ActionConverter>
    {
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ActionConverters class.
		/// </summary>
		protected ActionConverters()
        {
        }

		/// <summary>
		/// Holds a converter for each of the client's converters.
		/// </summary>
		protected ActionConverters(System.Collections.Generic.IList<NOAHIF.IActionConverter> list)
        {
            Fill(list);
        }

        protected void Fill(System.Collections.Generic.IList<NOAHIF.IActionConverter> list)
        {
            _innerArray = new System.Collections.ArrayList();
            foreach (NOAHIF.IActionConverter converter in list)
                _innerArray.Add(new BusinessAPI.ActionConverter(converter.CLSID, converter.DataType, converter.FromDataFmt, converter.ToDataFmt, converter.ValidateFlag, this));
        }

        protected BusinessAPI.ActionConverter Item(int index)
        {
            return (BusinessAPI.ActionConverter)_innerArray[index];
        }
        #endregion
    }
}
