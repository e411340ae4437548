// Stands in for Noah's Privevex.Noah.Common.Utility types that Modules.cs of Privevex.Noah uses;
// compiled as source into Privevex.Noah. Only the types and members Privevex.Noah calls are here.
using System;

namespace Privevex.Noah.Common.Utility
{
    internal static class Placeholder { }
}

namespace Privevex.Noah.Common.Utility
{
    /// <summary>Walks a list from its first element to its end.</summary>
    public interface IListIterator
    {
        void First();
        void Next();
        bool IsDone();
        object GetCurrentObject();
    }

    public class ListIterator : IListIterator
    {
        private readonly System.Collections.IList m_List;
        private int m_Position;

        public ListIterator(System.Collections.IList list)
        {
            m_List = list ?? new System.Collections.ArrayList();
        }

        public void First() { m_Position = 0; }
        public void Next() { m_Position++; }
        public bool IsDone() { return m_Position >= m_List.Count; }
        public object GetCurrentObject() { return m_List[m_Position]; }
    }
}
