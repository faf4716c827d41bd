/*
 * Null tests written as extension methods, which can be called on a null reference without
 * throwing.
 */
namespace CalreTec.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }
    }
}
