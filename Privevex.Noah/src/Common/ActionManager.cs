/*
 * Declares an internal class with no fields, whose single public constructor does nothing.
 */
namespace Privevex.Noah.Common
{
    class ActionManager
    {
        public ActionManager()
        {
        }
    }
}
