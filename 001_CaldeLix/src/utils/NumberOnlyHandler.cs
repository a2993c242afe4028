/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace CaldeLix.utils
{
    internal class NumberOnlyHandler
    {
        public NumberOnlyHandler()
        {
        }
    }
}
