/*
 * Holds one shared integer constant, Validity, fixed at 42330.
 */
namespace calretec.datadictionary
{
    public static class Constants
    {
        public const int Validity = 42_330;
    }
}
