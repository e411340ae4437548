using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class contains a converter assembly infomation.
    /// </summary>
    public class ActionConverter : NoahInformationHolder
    {
        #region Private Member
        private string m_CLSID;
        /// <summary>
        /// The format fields are nullable so an object built with the empty constructor can tell
        /// "never set" apart from zero.
        /// </summary>
        private short? m_Datatype;
        private short? m_FromDataFmt;
        private short? m_ToDataFmt;
        private bool? m_ValidateFlag;
        #endregion



        #region Constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        public ActionConverter()
        {
        }

        /// <summary>
        /// Create a <see cref="Privevex.Noah.Common.ActionConverter"/> object with it's properties set to the given values.  
        /// and can be used when return from Converter activation.
        /// </summary>
        /// <param name="ClassPath">The clssid associate with the converter class.</param>
        /// <param name="dataType">The data type the converter is intended for.</param>
        /// <param name="fromDataFmt">The data format that the from conversion will converted from.</param>
        /// <param name="ToDataFmt">The data format that the to conversion will converted to.</param>
        /// <param name="ValidateFlag">This field instructs NOAH how to compare the output of this Converter with given input data.</param>
        public ActionConverter(string ClassPath, short dataType, short fromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            // The CLSID is stored as the given string without format checking; null is accepted.
            this.m_CLSID = ClassPath;
            this.m_Datatype = dataType;
            this.m_FromDataFmt = fromDataFmt;
            this.m_ToDataFmt = ToDataFmt;
            this.m_ValidateFlag = ValidateFlag;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the clssid associate with the converter class
        /// </summary>
        public string CLSID
        {
            get { return m_CLSID; }
            set { m_CLSID = value; }
        }

        /// <summary>
        /// Gets the data type the converter is intended for.
        /// </summary>
        public short DataType
        {
            // Unset values read back as 0, so callers cannot distinguish an unset DataType from an
            // explicit 0 through this property.
            get { return m_Datatype.GetValueOrDefault(); }
            set { m_Datatype = value; }
        }

        /// <summary>
        /// Gets the data format that the from conversion will converted from.
        /// </summary>
        public short FromDataFmt
        {
            get { return m_FromDataFmt.GetValueOrDefault(); }
            set { m_FromDataFmt = value; }
        }

        /// <summary>
        /// Gets the data format that the from conversion will converted to.
        /// </summary>
        public short ToDataFmt
        {
            get { return m_ToDataFmt.GetValueOrDefault(); }
            set { m_ToDataFmt = value; }
        }

        /// <summary>
        /// This field instructs NOAH how to compare the output of this Converter with given input data.
        /// If it is true then NOAH will compare the input value with the return value to determine if the data is valid.
        /// else it will not do this compare and simply accept the data.
        /// </summary>
        public bool ValidateFlag
        {
            // Unset reads as false, meaning no output comparison is requested.
            get { return m_ValidateFlag.GetValueOrDefault(); }
            set { m_ValidateFlag = value; }
        }
        #endregion
    }
}
