/*
 * Null result for bool conditions; Get always returns true.
 */
namespace CalreTec.Actions.Expression.Scopes
{
    public class NoSetterConditionalNullResult : INullResult<bool>
    {
        public bool Get()
        {
            return true;
        }
    }
}
