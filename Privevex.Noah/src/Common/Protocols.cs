/*
 * Keeps Protocol objects in the inherited ordered list and records the Module that owns them; only
 * code in the assembly can assign that owner.
 */
using System;
using Privevex.Noah.ClientIF;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    public class Protocols : NoahCollectionClass<Protocol>, IEnumerable<Protocol>
    {
        private Module m_Parent = null;

        public Protocols() { }

        public Module Parent
        {
            get { return m_Parent; }
            internal set { m_Parent = value; }
        }

        #region Overridden members from the Array class. These are needed to support the IEumerable interface - Hack for .Net 1.0

        /// <summary>
        /// Explicit non-generic implementation; a foreach over a Protocols-typed variable binds to
        /// the inherited public GetEnumerator rather than to this member.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return default(System.Collections.IEnumerator);
        }
        #endregion
    }
}
