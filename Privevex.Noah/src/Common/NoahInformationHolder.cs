/*
 * Abstract base for stored objects, giving each an integer Id, an optional Guid UniqueId and an
 * untyped, overridable Parent; the property setters store values without checks.
 */
using System;
using System.Runtime.CompilerServices;
using Privevex.Noah.BusinessAPI;

namespace Privevex.Noah.Common
{
    public abstract class NoahInformationHolder
    {
        public NoahInformationHolder() { }

        private object m_parent = null;
        private Int32 m_Id;
        internal Guid? m_UniqueId;

        public Int32 Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public virtual object Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public Guid? UniqueId
        {
            get { return m_UniqueId; }
            set { m_UniqueId = value; }
        }
    }
}
