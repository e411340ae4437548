/*
 * Describes a numbered protocol that carries a DataTypes value and refers back to its owning
 * Protocols collection. Only code in the assembly can create one; the short constructor sets the
 * number, and the other two constructors leave it unset.
 */
using System;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    public class Protocol : NoahInformationHolder, IComparable<Protocol>
    {
        #region Internal constructors

        internal Protocol() { }
        internal Protocol(Protocol clone) { }
        internal Protocol(short number) { m_Number = number; }

        /// <summary>
        /// These const fields take the NoahProtocol values at compile time, so code that uses them
        /// has the values built in.
        /// </summary>
        public const short ALL_MODULES = Common.NoahIF.NoahProtocol.ALL_MODULES;
        public const short FULL_UI = Common.NoahIF.NoahProtocol.FULL_UI;
        public const short INFO_ONLY = Common.NoahIF.NoahProtocol.INFO_ONLY;
        public const short NO_UI = Common.NoahIF.NoahProtocol.NO_UI;

        #endregion
        #region Copy - needed to implement value semantics

        public Protocol Copy() { return null; }

        #endregion
        #region Member attributes
        private DataTypes m_DataTypes;
        private Int16? m_Number;
        private Protocols m_Parent;

        #endregion
        #region General properties

        public DataTypes DataTypes
        {
            get { return m_DataTypes; }
            set { m_DataTypes = value; }
        }

        public Int16 Number
        {
            // The number is stored as nullable: a Protocol created without one reads 0 here, and
            // setting any value, 0 included, replaces the null.
            get { return m_Number ?? 0; }
            set { m_Number = value; }
        }

        public Protocols Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        #endregion

        #region IComparable interface

        public int CompareTo(Protocol other)
        {
            return default(int);
        }

        #endregion
    }
}
