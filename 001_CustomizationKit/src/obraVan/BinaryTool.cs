/*
 * Static helpers that clear, set and test bit flags in an int with bitwise AND, OR and complement.
 */
namespace obraVan
{
    internal class BinaryTool
    {
        public static int RemoveFlag(int input, int flag)
        {
            return (input & ~flag);
        }
        public static int AddFlag(int input, int flag)
        {
            return (input | flag);
        }

        public static bool IsFlagTurnedOn(int input, int flag)
        {
            return ((input & flag) > 0);
        }

    }
}
